/*
 * Message carrying a node view model that is set only in its constructor. Because the class is
 * generic, each T gives a distinct message type for receivers to register.
 */
namespace Cydevik.IceGraph.Core.Messages
{
    using GalaSoft.MvvmLight.Messaging;
    using IceGraph.Core.DataModel;
    using IceGraph.Core.ViewModel;

    public class NodeResizedMessage<T> : MessageBase where T : IGraphObject
    {
        public NodeResizedMessage(NodeViewModel<T> node)
        {
            Node = node;
        }

        public NodeViewModel<T> Node { get; private set; }
    }
}
