using System.Diagnostics.CodeAnalysis;
using DRAVEVIO.TELNEREX.Util;
using Cydevik.IceGraph.Core.DataModel;

namespace DRAVEVIO.TELNEREX.Model.Mapping.Impl
{
    /// <summary>
    /// This input connector can have many incoming connections and its value is set to form '{connectionValue1},{connectionValue2},{connectionValue3}'
    /// from all incoming connections values. Additionally it can have only <see cref="JavascriptOutputConnector"/>.
    /// </summary>
    public class JavascriptMultipleInputValuesConnector : MultipleInputValuesConnector
    {
        /// <summary>
        /// Creates a new instance of the <see cref="JavascriptMultipleInputValuesConnector"/> class.
        /// </summary>
        /// <param name="name">Friendly name of the connector.</param>
        /// <param name="description">Descriptive information about the connector.</param>
        public JavascriptMultipleInputValuesConnector(string name, string description) :
            base(default(ConnectorType), name, description)
        {
        }

        /// <summary>
        /// Can given connection be attached to current connector.
        /// </summary>
        /// <param name="connection"><see cref = "IConnection" /> to be attached.</param>
        /// <param name="direction">Flow direction of the connection, direction Is <see cref="ConnectionDirection.To" />.</param>
        /// <returns>true if connection can be attached, false if not.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Maintainability index still good")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "connection is never null")]
        public override bool CanAttachConnection(IConnection connection, ConnectionDirection direction)
        {
            if (!base.CanAttachConnection(connection, direction))
            {
                return false;
            }
            // Beyond the base type and direction rules, the source must be a JavaScript output
            // connector; the base check runs first so its rules always apply.
            return connection.Source is JavascriptOutputConnector;
        }
    }
}
