namespace Cydevik.IceGraph.Default.DataModel.Impl
{
    using Cydevik.IceGraph.Core.DataModel;

    /// <summary>
    /// Output connector that may feed any number of outgoing connections; a change of its value
    /// is announced, so the connections carry it on to their destinations.
    /// </summary>
    public class OutputConnector : ConnectorBase
    {
        /// <summary>
        /// Creates a new instance of the <see cref="OutputConnector"/> class.
        /// </summary>
        /// <param name="type">Type of the connector.</param>
        /// <param name="name">Friendly name of the connector.</param>
        public OutputConnector(ConnectorType type, string name)
            : base(type, name, ConnectionDirection.From)
        {
        }
    }
}
