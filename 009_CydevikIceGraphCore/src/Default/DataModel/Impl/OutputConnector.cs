namespace Cydevik.IceGraph.Default.DataModel.Impl
{
    using System;
    using System.Collections.ObjectModel;
    using Cydevik.IceGraph.Core.DataModel;
    using GalaSoft.MvvmLight;

    /// <summary>
    /// Output connector that may feed any number of outgoing connections; a change of its value
    /// is announced, so the connections carry it on to their destinations.
    /// </summary>
    public class OutputConnector : ObservableObject, IConnector
    {
        private Guid _id;
        private string _name;
        private string _value;
        private ReadOnlyObservableCollection<IConnection> _readOnlyOutputConnections;
        private readonly ObservableCollection<IConnection> _connections = new ObservableCollection<IConnection>();
        private readonly ReadOnlyObservableCollection<IConnection> _inputConnections = new ReadOnlyObservableCollection<IConnection>(new ObservableCollection<IConnection>());

        /// <summary>
        /// Creates a new instance of the <see cref="OutputConnector"/> class.
        /// </summary>
        /// <param name="type">Type of the connector.</param>
        /// <param name="name">Friendly name of the connector.</param>
        public OutputConnector(ConnectorType type, string name)
        {
            Type = type;
            Name = name;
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
        /// Current value; setting it raises the change that the outgoing connections pass on.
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
        /// Always empty: an output connector has no incoming connections.
        /// </summary>
        public ReadOnlyObservableCollection<IConnection> InputConnections
        {
            get { return _inputConnections; }
        }

        /// <summary>
        /// All outgoing connections.
        /// </summary>
        public ReadOnlyObservableCollection<IConnection> OutputConnections
        {
            get { return _readOnlyOutputConnections ?? (_readOnlyOutputConnections = new ReadOnlyObservableCollection<IConnection>(_connections)); }
        }

        /// <summary>
        /// Only outgoing connections are accepted.
        /// </summary>
        public virtual bool CanAttachConnection(IConnection connection, ConnectionDirection direction)
        {
            return direction == ConnectionDirection.From && !_connections.Contains(connection);
        }

        /// <summary>
        /// Attaches an outgoing connection.
        /// </summary>
        public void AttachConnection(IConnection connection, ConnectionDirection direction)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            if (!CanAttachConnection(connection, direction))
            {
                throw new InvalidOperationException("The output connector accepts only new outgoing connections.");
            }
            _connections.Add(connection);
            RaisePropertyChanged(() => OutputConnections);
        }

        /// <summary>
        /// Detaches an outgoing connection and clears its source.
        /// </summary>
        public void DetachConnection(IConnection connection)
        {
            connection.Source = null;
            if (!_connections.Remove(connection))
            {
                throw new ArgumentException("An output connector received invalid connection in detach");
            }
            RaisePropertyChanged(() => OutputConnections);
        }
    }
}
