using System.Collections.Generic;

namespace DRAVEVIO.TELNEREX.Model.Configurability.Configuration
{
    /// <summary>
    /// The parameter values of a configuration, kept in a list.
    /// </summary>
    public class DefaultParameterConfiguration : IParameterConfiguration
    {
        /// <summary>
        /// The parameter values.
        /// </summary>
        public IEnumerable<ConfigurationParameter> Parameters { get; set; }
    }
}
