/*
 * Describes a connector on a graph object: its identity, name, optional value, kind and owner,
 * plus read-only observable views of its input and output connections. CanAttachConnection lets a
 * caller test a connection and direction before calling AttachConnection.
 */
namespace Cydevik.IceGraph.Core.DataModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    public interface IConnector : INotifyPropertyChanged
    {
        Guid Id { get; set; }

        string Name { get; set; }

        string Description { get; }

        bool HasValue { get; }

        string Value { get; set; }

        ConnectorType Type { get; }

        IGraphObject Parent { get; set; }

        ReadOnlyObservableCollection<IConnection> InputConnections { get; }

        ReadOnlyObservableCollection<IConnection> OutputConnections { get; }

        bool CanAttachConnection(IConnection connection, ConnectionDirection direction);

        void AttachConnection(IConnection connection, ConnectionDirection direction);

        /// <summary>
        /// Unlike AttachConnection, this takes no direction.
        /// </summary>
        void DetachConnection(IConnection connection);
    }
}
