using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;
using DRAVEVIO.TELNEREX.Util;
using GalaSoft.MvvmLight;
using Cydevik.IceGraph.Core.DataModel;
using DM = DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Model.Mapping.Impl
{
    /// <summary>
    /// This input connector can have many incoming connections
    /// and its value is set to form '{connectionValue1},{connectionValue2},{connectionValue3}'
    /// from all incoming connections values.
    /// </summary>
    public class MultipleInputValuesConnector : ObservableObject, IConnector
    {
        private Guid                                             _id;
        private string                                           _name;
        private ReadOnlyObservableCollection<IConnection>        _readOnlyInputConnections;
        /// <summary>
        /// Incoming connections are kept in a private list and only exposed through a read-only
        /// wrapper, so they change only through Attach and Detach.
        /// </summary>
        private readonly ObservableCollection<IConnection>       _connections       = new ObservableCollection<IConnection>();
        /// <summary>
        /// Always empty: this connector never accepts outgoing connections.
        /// </summary>
        private readonly ReadOnlyObservableCollection<IConnection> _outputConnections = new ReadOnlyObservableCollection<IConnection>(new ObservableCollection<IConnection>());

        /// <summary>
        /// Creates a new instance of the <see cref="MultipleInputValuesConnector"/> class.
        /// </summary>
        /// <param name="type">Type of the connector.</param>
        /// <param name="name">Friendly name of the connector.</param>
        /// <param name="description">Description of the connector.</param>
        public MultipleInputValuesConnector(ConnectorType type, string name, string description)
        {
            Type = type;
            Name = name;
            Description = description;
        }

        #region IConnector implementation
        /// <summary>
        /// Parent element.
        /// </summary>
        public IGraphObject Parent { get; set; }

        /// <summary>
        /// Unique identifier.
        /// </summary>
        public Guid Id
        {
            get
            {
                // this could be used when deserializing the object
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
        /// Type of the connector.
        /// </summary>
        public ConnectorType Type { get; set; }

        /// <summary>
        /// Provides access to the current connector value - whatever its type may be.
        ///  Value is set to form '{connectionValue1},{connectionValue2},{connectionValue3}'
        /// from all incoming connections values.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// True if the connector has been mapped with a value.
        /// </summary>
        /// <returns>true if the connector value has been updated from an outputting <see cref="IConnection"/>
        /// false otherwise.</returns>
        public bool HasValue { get { return !string.IsNullOrEmpty(Value); } }

        /// <summary>
        /// All sources for this current input connector, if any. Format:
        /// Value is set to form '{connectionValue1},{connectionValue2},{connectionValue3}'
        /// from all incoming connections values.
        /// </summary>
        public ReadOnlyObservableCollection<IConnection> InputConnections
        {
            // The read-only wrapper is created once and follows the private list, so listeners
            // bound to it see later additions.
            get { return _readOnlyInputConnections ?? (_readOnlyInputConnections = new ReadOnlyObservableCollection<IConnection>(_connections)); }
        }

        /// <summary>
        /// No outgoing connections possible on multiple input values connector.
        /// </summary>
        public ReadOnlyObservableCollection<IConnection> OutputConnections
        {
            get { return _outputConnections; }
        }

        /// <summary>
        /// Can given connection be attached to current connector.
        /// </summary>
        /// <param name="connection"><see cref = "IConnection" /> to be attached.</param>
        /// <param name="direction">Flow direction of the connection, direction Is <see cref="ConnectionDirection.To" />.</param>
        /// <returns>true if connection can be attached, false if not.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Maintainability index still good")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "connection is never null")]
        public virtual bool CanAttachConnection(IConnection connection, ConnectionDirection direction)
        {
            // Only incoming connections whose source has the same connector type are accepted.
            return direction == ConnectionDirection.To && connection.Source.Type == Type;
        }

        /// <summary>
        /// Attach given connection to the current connector.
        /// </summary>
        /// <param name="connection">The <see cref="IConnection"/> to attach.</param>
        /// <param name="direction">The direction of the connection.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "connection never null")]
        public void AttachConnection(IConnection connection, ConnectionDirection direction)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            // The same connection may be attached only once; a second attach throws instead of
            // duplicating the value.
            if (_connections.Contains(connection))
            {
                throw new ArgumentException("The connection was already attached to this connector.");
            }
            // The message names only the direction, but this also fails on a type mismatch or, in
            // derived types, another rule.
            if (!CanAttachConnection(connection, direction))
            {
                throw new InvalidOperationException("The connection direction was not 'To'.");
            }
            _connections.Add(connection);
            RaisePropertyChanged(() => InputConnections);
        }

        /// <summary>
        /// Pull given connection to the current connector.
        /// </summary>
        /// <param name="connection">The <see cref="IConnection"/> to detach.</param>
        public void DetachConnection(IConnection connection)
        {
            Debug.Assert(connection != null);

            // The connection's destination is cleared before the removal check, so it is cleared
            // even if the connection was not attached here and the call then throws.
            connection.Destination = null;

            if (!_connections.Remove(connection))
            {
                throw new ArgumentException("An input connector received invalid connection in detach");
            }

            RaisePropertyChanged(() => InputConnections);
        }

        /// <summary>
        /// Friendly human-readable description
        /// </summary>
        public string Description { get; set; }

        #endregion
    }
}
