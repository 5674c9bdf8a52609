/*
 * Message carrying the connection view model it was built with; the private setter means receivers
 * cannot swap the connection afterwards.
 */
namespace Cydevik.IceGraph.Core.Messages
{
    using GalaSoft.MvvmLight.Messaging;
    using IceGraph.Core.DataModel;
    using IceGraph.Core.ViewModel;

    public class ConnectionDisposedEvent<T> : MessageBase
        where T : IGraphObject
    {
        public ConnectionDisposedEvent(ConnectionViewModel<T> connection)
        {
            Connection = connection;
        }

        public ConnectionViewModel<T> Connection { get; private set; }
    }
}
