using GalaSoft.MvvmLight.Messaging;

namespace Cydevik.IceGraph.Core.Messages
{
	/// <summary>
	/// Message is sent when user drag motion of an element in a graph. This is used to trigger update in modelview data
	/// </summary>
    public class NodeDragCompletedMessage : MessageBase
    {
	    /// <summary>
	    /// Gets or sets the dragged node.
	    /// </summary>
	    /// <value>
	    /// The node object.
	    /// </value>
		public object Node { get; private set; }

        /// <summary>
        /// The node is typed as object, so receivers must cast it to the node type they expect.
        /// </summary>
        public NodeDragCompletedMessage(object node)
        {
            // Stored as given with no check, so Node may be null.
            Node = node;
        }
    }
}
