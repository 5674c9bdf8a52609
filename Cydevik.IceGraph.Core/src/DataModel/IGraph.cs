/*
 * Exposes a graph's objects as a replaceable observable collection.
 */
namespace Cydevik.IceGraph.Core.DataModel
{
    using System.Collections.ObjectModel;

    public interface IGraph<T> where T : IGraphObject
    {
        ObservableCollection<T> GraphObjects { get; set; }
    }
}
