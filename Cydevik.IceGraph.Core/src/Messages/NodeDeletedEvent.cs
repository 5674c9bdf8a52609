using Cydevik.IceGraph.Core.ViewModel;
using Cydevik.IceGraph.Core.DataModel;
using GalaSoft.MvvmLight.Messaging;

namespace Cydevik.IceGraph.Core.Messages
{
	/// <summary>
	/// Message is sent when node is deleted in graph
	/// </summary>
	/// <typeparam name="T">Node type</typeparam>
    public class NodeDeletedEvent<T> : MessageBase where T : IGraphObject
    {
		/// <summary>
		/// Gets or sets the deleted node.
		/// </summary>
		/// <value>
		/// The node.
		/// </value>
        public NodeViewModel<T> Node { get; private set; }

        /// <summary>
        /// The node is set only here through the private setter, so it stays the same for all
        /// receivers.
        /// </summary>
        public NodeDeletedEvent(NodeViewModel<T> node)
        {
            // Stored as given; a null argument reaches receivers as a null Node.
            Node = node;
        }
    }
}
