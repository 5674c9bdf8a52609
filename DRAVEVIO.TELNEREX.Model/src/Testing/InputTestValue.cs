using System.Diagnostics.CodeAnalysis;
using Cydevik.IceGraph.Core.DataModel;

namespace DRAVEVIO.TELNEREX.Model.Testing
{
    /// <summary>
    /// Input test value for an <see cref="DRAVEVIO.TELNEREX.Model.Mapping.IMappingObject"/>.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Maintainability index still good")]
    public class InputTestValue
    {
        private const string FRIENDLY_NAME_FORMAT = "{0}.{1}";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="InputTestValue"/> class.
        /// </summary>
        public InputTestValue(IConnector connector)
        {
            TargetConnector         = connector;
            Value                   = string.Empty;
            // The connector's parent must be a mapping object; any other parent throws an
            // InvalidCastException here.
            TargetMappingObject     = (DRAVEVIO.TELNEREX.Model.Mapping.IMappingObject)connector.Parent;
        }
        
        /// <summary>
        /// Human-readable name, a friendly string e.q. "MappingName.ConnectorName".
        /// </summary>
        public string Name
        {
            // Recomputed on each read, so renaming the mapping object or connector shows up
            // immediately.
            get { return string.Format(FRIENDLY_NAME_FORMAT, TargetMappingObject.UiName, TargetConnector.Name); }
        }
        
        /// <summary>
        /// Test's input value of an <see cref="DRAVEVIO.TELNEREX.Model.Mapping.IMappingObject"/>
        /// <see cref="IConnector"/>.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Parent <see cref="DRAVEVIO.TELNEREX.Model.Mapping.IMappingObject"/>
        /// which is being tested.
        /// </summary>
        public Model.Mapping.IMappingObject TargetMappingObject { get; private set; }

        /// <summary>
        /// The <see cref="IConnector"/> that the test is
        /// targeting at.
        /// </summary>
        public IConnector TargetConnector { get; private set; }
    }
}
