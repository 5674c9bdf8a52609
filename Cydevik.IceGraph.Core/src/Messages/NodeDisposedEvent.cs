using Cydevik.IceGraph.Core.ViewModel;
using Cydevik.IceGraph.Core.DataModel;
using GalaSoft.MvvmLight.Messaging;

namespace Cydevik.IceGraph.Core.Messages
{
    /// <summary>
    /// Message is sent when some node is disposed of (when data item is disposed).
    /// </summary>
    public class NodeDisposedEvent<T> : MessageBase where T : IGraphObject
    {
	    /// <summary>
	    /// Gets or sets the disposed node.
	    /// </summary>
	    /// <value>
	    /// The node.
	    /// </value>
        public NodeViewModel<T> Node { get; private set; }

        /// <summary>
        /// The node is set only here, because the setter is private, so every receiver of one
        /// message sees the same node.
        /// </summary>
        public NodeDisposedEvent(NodeViewModel<T> node)
        {
            // Stored as given with no null check, so a null argument reaches receivers as a null
            // Node.
            Node = node;
        }
    }
}
