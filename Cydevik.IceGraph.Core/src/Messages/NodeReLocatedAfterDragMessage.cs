using GalaSoft.MvvmLight.Messaging;
using Cydevik.IceGraph.Core.ViewModel;
using Cydevik.IceGraph.Core.DataModel;

namespace Cydevik.IceGraph.Core.Messages
{
    /// <summary>
    /// Message is sent when node has been relocated in graph after drag motion
    /// </summary>
    public class NodeReLocatedAfterDragMessage<T> : MessageBase where T : IGraphObject
    {
	    /// <summary>
	    /// Gets or sets the dragged node.
	    /// </summary>
	    /// <value>
	    /// The node.
	    /// </value>
        public NodeViewModel<T> Node { get; private set; }

        /// <summary>
        /// The node is set only here, because the setter is private.
        /// </summary>
        public NodeReLocatedAfterDragMessage(NodeViewModel<T> node)
        {
            // Stored as given; a null argument reaches receivers unchanged.
            Node = node;
        }
    }
}
