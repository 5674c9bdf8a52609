/*
 * Message carrying a connection view model fixed at construction, plus source and destination
 * connector view models that stay null until the sender sets them.
 */
namespace Cydevik.IceGraph.Core.Messages
{
    using GalaSoft.MvvmLight.Messaging;
    using IceGraph.Core.DataModel;
    using IceGraph.Core.ViewModel;

    public class ConnectionCompletedEvent<T> : MessageBase
        where T : IGraphObject
    {
        public ConnectionCompletedEvent(ConnectionViewModel<T> connection)
        {
            Connection = connection;
        }

        public ConnectionViewModel<T> Connection { get; private set; }

        public ConnectorViewModel<T> Destination { get; set; }

        public ConnectorViewModel<T> Source { get; set; }
    }
}
