/*
 * Wraps a connector typed only as object, so receivers must cast it.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Cydevik.IceGraph.Core.Messages
{
    public class ConnectorLoadedMessage : MessageBase
    {
        public ConnectorLoadedMessage(object connector) { Connector = connector; }
        public object Connector { get; private set; }
    }
}
