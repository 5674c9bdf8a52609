namespace Cydevik.IceGraph.Default.DataModel.Impl
{
    using Cydevik.IceGraph.Core.DataModel;

    /// <summary>
    /// Input connector that takes one incoming connection from a source of the same
    /// <see cref="ConnectorType"/>; its value is set by that connection.
    /// </summary>
    public class InputConnector : ConnectorBase
    {
        /// <summary>
        /// Creates a new instance of the <see cref="InputConnector"/> class.
        /// </summary>
        /// <param name="type">Type of the connector.</param>
        /// <param name="name">Friendly name of the connector.</param>
        public InputConnector(ConnectorType type, string name)
            : base(type, name, ConnectionDirection.To)
        {
        }

        /// <summary>
        /// Only one incoming connection whose source has the same connector type is accepted.
        /// </summary>
        public override bool CanAttachConnection(IConnection connection, ConnectionDirection direction)
        {
            return base.CanAttachConnection(connection, direction) && InputConnections.Count == 0 && connection.Source.Type == Type;
        }
    }
}
