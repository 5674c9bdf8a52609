using Cydevik.IceGraph.Core.ViewModel;
using Cydevik.IceGraph.Core.DataModel;
using GalaSoft.MvvmLight.Messaging;

namespace Cydevik.IceGraph.Core.Messages
{
    /// <summary>
    /// Message is sent when a new connection is created
    /// </summary>
    public class ConnectionCreatedEvent<T> : MessageBase where T : IGraphObject
    {
	    /// <summary>
	    /// Gets or sets the created connection.
	    /// </summary>
	    /// <value>
	    /// The connection.
	    /// </value>
        public ConnectionViewModel<T> Connection { get; private set; }

        /// <summary>
        /// The connection is fixed at construction, so receivers cannot replace it while the
        /// message is being delivered.
        /// </summary>
        public ConnectionCreatedEvent(ConnectionViewModel<T> connection)
        {
            // Stored as given; a null argument is passed on to receivers unchanged.
            Connection = connection;
        }
    }
}
