/*
 * Message for a deleted connection: the constructor fixes the connection view model, while the
 * source and destination connectors are settable and stay null unless assigned.
 */
using GalaSoft.MvvmLight.Messaging;
using Cydevik.IceGraph.Core.ViewModel;
using Cydevik.IceGraph.Core.DataModel;

namespace Cydevik.IceGraph.Core.Messages
{
    public class ConnectionDeletedEvent<T> : MessageBase where T : IGraphObject
    {
        public ConnectionDeletedEvent(ConnectionViewModel<T> connection) { Connection = connection; }
        public ConnectionViewModel<T> Connection { get; private set; }
        public ConnectorViewModel<T> Destination { get; set; }
        public ConnectorViewModel<T> Source { get; set; }
    }
}
