namespace Cydevik.IceGraph.Default.DataModel.Impl
{
    using System;
    using System.Collections.ObjectModel;
    using Cydevik.IceGraph.Core.DataModel;
    using GalaSoft.MvvmLight;

    /// <summary>
    /// What the input and output connectors share: identity, name, type, a value whose changes are
    /// announced, and the connections attached at the connector's one end.
    /// </summary>
    public abstract class ConnectorBase : ObservableObject, IConnector
    {
        private static readonly ReadOnlyObservableCollection<IConnection> _noConnections = new ReadOnlyObservableCollection<IConnection>(new ObservableCollection<IConnection>());
        private readonly ObservableCollection<IConnection> _connections = new ObservableCollection<IConnection>();
        private readonly ConnectionDirection _direction;
        private ReadOnlyObservableCollection<IConnection> _readOnlyConnections;
        private Guid _id;
        private string _name;
        private string _value;

        /// <summary>
        /// Creates a connector that takes connections at the given end.
        /// </summary>
        /// <param name="type">Type of the connector.</param>
        /// <param name="name">Friendly name of the connector.</param>
        /// <param name="direction">To for an input, From for an output.</param>
        protected ConnectorBase(ConnectorType type, string name, ConnectionDirection direction)
        {
            Type = type;
            Name = name;
            _direction = direction;
        }

        /// <summary>
        /// Parent element.
        /// </summary>
        public IGraphObject Parent { get; set; }

        /// <summary>
        /// Unique identifier, created on first read unless one was set.
        /// </summary>
        public Guid Id
        {
            get
            {
                if (_id == Guid.Empty)
                {
                    _id = Guid.NewGuid();
                }
                return _id;
            }
            set { _id = value; }
        }

        /// <summary>
        /// Human-readable name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Friendly human-readable description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Type of the connector.
        /// </summary>
        public ConnectorType Type { get; private set; }

        /// <summary>
        /// Current value; its change is announced, so connections carry it on.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                RaisePropertyChanged(() => Value);
            }
        }

        /// <summary>
        /// True if the connector holds a value.
        /// </summary>
        public bool HasValue
        {
            get { return !string.IsNullOrEmpty(Value); }
        }

        /// <summary>
        /// The incoming connections; always empty for an output.
        /// </summary>
        public ReadOnlyObservableCollection<IConnection> InputConnections
        {
            get { return _direction == ConnectionDirection.To ? Connections : _noConnections; }
        }

        /// <summary>
        /// The outgoing connections; always empty for an input.
        /// </summary>
        public ReadOnlyObservableCollection<IConnection> OutputConnections
        {
            get { return _direction == ConnectionDirection.From ? Connections : _noConnections; }
        }

        private ReadOnlyObservableCollection<IConnection> Connections
        {
            get { return _readOnlyConnections ?? (_readOnlyConnections = new ReadOnlyObservableCollection<IConnection>(_connections)); }
        }

        /// <summary>
        /// A new connection is accepted at the connector's own end.
        /// </summary>
        public virtual bool CanAttachConnection(IConnection connection, ConnectionDirection direction)
        {
            return direction == _direction && !_connections.Contains(connection);
        }

        /// <summary>
        /// Attaches the connection.
        /// </summary>
        public void AttachConnection(IConnection connection, ConnectionDirection direction)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            if (!CanAttachConnection(connection, direction))
            {
                throw new InvalidOperationException(string.Format("The connector '{0}' does not accept this connection.", Name));
            }
            _connections.Add(connection);
            RaiseConnectionsChanged();
        }

        /// <summary>
        /// Detaches the connection and clears its end at this connector; an input loses its value.
        /// </summary>
        public void DetachConnection(IConnection connection)
        {
            if (_direction == ConnectionDirection.To)
            {
                connection.Destination = null;
                Value = null;
            }
            else
            {
                connection.Source = null;
            }
            if (!_connections.Remove(connection))
            {
                throw new ArgumentException("A connector received invalid connection in detach");
            }
            RaiseConnectionsChanged();
        }

        private void RaiseConnectionsChanged()
        {
            RaisePropertyChanged(_direction == ConnectionDirection.To ? "InputConnections" : "OutputConnections");
        }
    }
}
