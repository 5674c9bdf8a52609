/*
 * Message classes passed through the MVVM Light messenger: one with no payload that asks for
 * connections to be refreshed, one carrying the node view model whose location was set, and one
 * carrying the node whose drag began.
 */
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Core.ViewModel;

namespace Cydevik.IceGraph.Core.Messages
{
    #region Connection messages

    public class RefreshConnectionsMessage : MessageBase
    {}
    #endregion

    #region Node messages
    public class NodeLocationSetMessage<T> : MessageBase where T : IGraphObject
    {
        public NodeLocationSetMessage(NodeViewModel<T> node)
        {
            Node = node;
        }

        public NodeViewModel<T> Node { get; private set; }
    }

    public class CurrentNodeDragStartedMessage : MessageBase
    {
        public CurrentNodeDragStartedMessage(object node)
        {
            Node = node;
        }

        /// <summary>
        /// Typed as object, so receivers must cast it to the node type they expect.
        /// </summary>
        public object Node { get; private set; }
    }
    #endregion
}
