using System.Collections.Generic;

namespace DRAVEVIO.TELNEREX.Model.Configurability.Configuration
{
    /// <summary>
    /// The parameter values of a configuration.
    /// </summary>
    public interface IParameterConfiguration
    {
        /// <summary>
        /// The parameter values.
        /// </summary>
        IEnumerable<ConfigurationParameter> Parameters { get; set; }
    }
}
