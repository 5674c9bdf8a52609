/*
 * Message carrying a connection view model, fixed by the constructor, plus source and destination
 * connectors that a sender may set afterwards; all share one graph object type.
 */
using GalaSoft.MvvmLight.Messaging;
using Cydevik.IceGraph.Core.ViewModel;
using Cydevik.IceGraph.Core.DataModel;

namespace Cydevik.IceGraph.Core.Messages
{
    public class ConnectionChangedMessage<T> : MessageBase where T : IGraphObject
    {
        public ConnectionChangedMessage(ConnectionViewModel<T> connection) { Connection = connection; }
        public ConnectionViewModel<T> Connection { get; private set; }
        public ConnectorViewModel<T> Destination { get; set; }
        public ConnectorViewModel<T> Source { get; set; }

    }
}
