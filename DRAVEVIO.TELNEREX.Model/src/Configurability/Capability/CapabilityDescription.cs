using System.Collections.Generic;

namespace DRAVEVIO.TELNEREX.Model.Configurability.Capability
{
    /// <summary>
    /// Root capability description format, read from the modifiable device's support
    /// information file system.
    /// </summary>
    public class CapabilityDescription
    {
        /// <summary>
        /// Create a new instance of <see cref="CapabilityDescription"/>.
        /// </summary>
        public CapabilityDescription()
        {
            // The root group has an empty name.
            Parameters = new ParameterGroup(string.Empty);
            FunctionBlocks = new List<FunctionBlockDescription>();
        }

        /// <summary>
        /// Device parameters
        /// </summary>
        public ParameterGroup Parameters { get; set; }

        /// <summary>
        /// Device's function blocks.
        /// </summary>
        public IEnumerable<FunctionBlockDescription>  FunctionBlocks { get; set; }

        /// <summary>
        /// Returns all parameters from the hierarchical capability description
        /// as one-dimensional <see cref="System.Collections.Generic.IEnumerable{T}"/>.
        /// </summary>
        /// <returns>Enumerable list of all parameters.</returns>
        public IEnumerable<ParameterDescription> GetAllParameters()
        {
            // The result is only as current as the parameter group at the time it is enumerated.
            return Parameters.Flatten();
        }
    }
}
