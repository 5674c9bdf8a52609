using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Default.DataModel.Impl;

namespace DRAVEVIO.TELNEREX.Model.Mapping.Impl
{
    /// <summary>
    /// An input connector of a form's data flow, fed by one source.
    /// </summary>
    public class JavascriptInputConnector : InputConnector
    {
        /// <summary>
        /// Creates a new instance of the <see cref="JavascriptInputConnector"/> class.
        /// </summary>
        /// <param name="name">Friendly name of the connector.</param>
        /// <param name="description">Descriptive information about the connector.</param>
        public JavascriptInputConnector(string name, string description)
            : base(default(ConnectorType), name)
        {
            Description = description;
        }
    }
}
