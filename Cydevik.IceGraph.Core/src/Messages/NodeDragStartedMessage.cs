using GalaSoft.MvvmLight.Messaging;

namespace Cydevik.IceGraph.Core.Messages
{
	/// <summary>
	/// Message is sent when user starts to drag a node object (or multiple nodes) in a graph
	/// </summary>
    public class NodeDragStartedMessage : MessageBase
    {
	    /// <summary>
	    /// Gets or sets the count of selected nodes.
	    /// </summary>
	    /// <value>
	    /// The number of selected nodes.
	    /// </value>
        public int NodeCount { get; set; }

        /// <summary>
        /// The count is taken as given, so zero or negative values are not rejected.
        /// </summary>
        public NodeDragStartedMessage(int nodeCount)
        {
            // The setter is public, so a receiver can change this count after the message is
            // created.
            NodeCount = nodeCount;
        }
    }
}
