/*
 * Links a source connector to a destination connector, raising notifications both before and after
 * a property changes.
 */
namespace Cydevik.IceGraph.Core.DataModel
{
    using System.ComponentModel;

    public interface IConnection : INotifyPropertyChanging, INotifyPropertyChanged
    {
        IConnector Source { get; set; }

        IConnector Destination { get; set; }
    }
}
