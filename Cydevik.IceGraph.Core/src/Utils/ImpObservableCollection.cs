namespace Cydevik.IceGraph.Utils
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// Observable collection used for the canvas' node and connection lists.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    public class ImpObservableCollection<T> : ObservableCollection<T>
    {
    }
}
