using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Hints;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Model.Configurability.Capability
{
    /// <summary>
    /// One abstraction level below a <see cref="ICapabilityDescription"/>, contains 
    /// all the data that can be exposed, both inputs and outputs. 
    /// </summary>
    public class ParameterDescription : ITypeParameter
    {
        /// <summary>
        /// Identifier of the parameter.
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// Code string of the parameter. Full name of the parameter is formed using
        /// the identifier and code as {identifier},{code}.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Human-readable short name of this description, as defined in the capability description
        /// file.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Human-readable full hierarchial name of this description, formed by
        /// combining names of the description groups from top level to this one.
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Optional description of the parameter.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The parent <see cref="ParameterGroup"/> if any, null otherwise.
        /// </summary>
        public ParameterGroup Parent { get; set; }

        /// <summary>
        /// Reference to a validator that is used to define how
        /// <see cref="ConfigurationParameter"/> and <see cref="FunctionBlockInstantiation"/> values are
        /// validated. Is null if value validity is not checked for this value type.
        /// </summary>
        public IParameterValueValidator ValueValidator { get; set; }

        /// <summary>
        /// Create a copy of the <see cref="ParameterDescription"/>.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public ParameterDescription Copy()
        {
            // Parent is not copied, so a copy has no group; the validator instance is shared
            // rather than copied.
            return new ParameterDescription
                       {
                           Identifier = Identifier,
                           Name = Name,
                           FullName = FullName,
                           Description = Description,
                           Code = Code,
                           ValueValidator = ValueValidator
                       };
        }


        #region ITypeParameter implementation

        /// <summary>
        /// Id of the parameter.
        /// </summary>
        public string Id { get { return Identifier; } }

        /// <summary>
        /// Not specifically used at the moment.
        /// </summary>
        public IEnumerable<Hint> ResolvingHints { get { return new List<Hint>(); }} 

        #endregion     
    }
}
