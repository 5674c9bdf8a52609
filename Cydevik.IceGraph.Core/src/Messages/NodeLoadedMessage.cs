/*
 * Wraps a loaded node as a plain object; receivers cast it.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Cydevik.IceGraph.Core.Messages
{
    public class NodeLoadedMessage : MessageBase
    {
        public NodeLoadedMessage(object node) { Node = node; }
        public object Node { get; private set; }
    }
}
