/*
 * Message carrying a node as an untyped object, set once in its constructor; receivers must cast
 * it to use it.
 */
namespace Cydevik.IceGraph.Core.Messages
{
    using GalaSoft.MvvmLight.Messaging;

    public class NodeLoadedPostMessage : MessageBase
    {
        public NodeLoadedPostMessage(object node)
        {
            this.Node = node;
        }

        public object Node { get; private set; }
    }
}
