using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Default.DataModel.Impl;

namespace DRAVEVIO.TELNEREX.Model.Mapping.Impl
{
    /// <summary>
    /// The output of a graph element, connecting it to the elements drawn with it.
    /// </summary>
    public class VisualizeOutputConnector : OutputConnector
    {
        /// <summary>
        /// Creates a new instance of the <see cref="VisualizeOutputConnector"/> class.
        /// </summary>
        /// <param name="name">Friendly name of the connector.</param>
        /// <param name="description">Descriptive information about the connector.</param>
        public VisualizeOutputConnector(string name, string description)
            : base(default(ConnectorType), name)
        {
            Description = description;
        }
    }
}
