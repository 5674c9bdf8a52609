/*
 * Describes a graph node for a WPF view: a display name, description, location as a Point,
 * identifying colour and icon, plus observable lists of input and output connectors. Changes are
 * announced through INotifyPropertyChanged.
 */
namespace Cydevik.IceGraph.Core.DataModel
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public interface IGraphObject : INotifyPropertyChanged
    {
        string UiName { get; set; }

        string Description { get; set; }

        Point Location { get; set; }

        Color ColorIdentifier { get; }

        BitmapImage Icon { get; }

        ObservableCollection<IConnector> Inputs { get; }

        ObservableCollection<IConnector> Outputs { get; }
    }
}
