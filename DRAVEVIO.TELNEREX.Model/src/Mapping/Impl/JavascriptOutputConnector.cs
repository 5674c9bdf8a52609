using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Default.DataModel.Impl;

namespace DRAVEVIO.TELNEREX.Model.Mapping.Impl
{
    /// <summary>
    /// An output connector of a form's data flow.
    /// </summary>
    public class JavascriptOutputConnector : OutputConnector
    {
        /// <summary>
        /// Creates a new instance of the <see cref="JavascriptOutputConnector"/> class.
        /// </summary>
        /// <param name="name">Friendly name of the connector.</param>
        /// <param name="description">Descriptive information about the connector.</param>
        public JavascriptOutputConnector(string name, string description)
            : base(default(ConnectorType), name)
        {
            Description = description;
        }
    }
}
