namespace Cydevik.IceGraph.Default.DataModel.Impl
{
    using System;
    using System.Collections.ObjectModel;
    using Cydevik.IceGraph.Core.DataModel;
    using GalaSoft.MvvmLight;

    /// <summary>
    /// Input connector that takes one incoming connection from a source of the same
    /// <see cref="ConnectorType"/>; its value is set by that connection.
    /// </summary>
    public class InputConnector : ObservableObject, IConnector
    {
        private Guid _id;
        private string _name;
        private string _value;
        private ReadOnlyObservableCollection<IConnection> _readOnlyInputConnections;
        private readonly ObservableCollection<IConnection> _connections = new ObservableCollection<IConnection>();
        private readonly ReadOnlyObservableCollection<IConnection> _outputConnections = new ReadOnlyObservableCollection<IConnection>(new ObservableCollection<IConnection>());

        /// <summary>
        /// Creates a new instance of the <see cref="InputConnector"/> class.
        /// </summary>
        /// <param name="type">Type of the connector.</param>
        /// <param name="name">Friendly name of the connector.</param>
        public InputConnector(ConnectorType type, string name)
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
        /// Current value, set from the source of the incoming connection.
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
        /// True if the connector has been mapped with a value.
        /// </summary>
        public bool HasValue
        {
            get { return !string.IsNullOrEmpty(Value); }
        }

        /// <summary>
        /// The incoming connection, if any.
        /// </summary>
        public ReadOnlyObservableCollection<IConnection> InputConnections
        {
            get { return _readOnlyInputConnections ?? (_readOnlyInputConnections = new ReadOnlyObservableCollection<IConnection>(_connections)); }
        }

        /// <summary>
        /// Always empty: an input connector has no outgoing connections.
        /// </summary>
        public ReadOnlyObservableCollection<IConnection> OutputConnections
        {
            get { return _outputConnections; }
        }

        /// <summary>
        /// Only one incoming connection whose source has the same connector type is accepted.
        /// </summary>
        public bool CanAttachConnection(IConnection connection, ConnectionDirection direction)
        {
            return direction == ConnectionDirection.To && _connections.Count == 0 && connection.Source.Type == Type;
        }

        /// <summary>
        /// Attaches the incoming connection.
        /// </summary>
        public void AttachConnection(IConnection connection, ConnectionDirection direction)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            if (!CanAttachConnection(connection, direction))
            {
                throw new InvalidOperationException("The input connector accepts one incoming connection of its own type.");
            }
            _connections.Add(connection);
            RaisePropertyChanged(() => InputConnections);
        }

        /// <summary>
        /// Detaches the incoming connection and clears its destination.
        /// </summary>
        public void DetachConnection(IConnection connection)
        {
            connection.Destination = null;
            if (!_connections.Remove(connection))
            {
                throw new ArgumentException("An input connector received invalid connection in detach");
            }
            RaisePropertyChanged(() => InputConnections);
        }
    }
}
