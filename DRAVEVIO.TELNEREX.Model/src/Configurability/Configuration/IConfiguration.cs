namespace DRAVEVIO.TELNEREX.Model.Configurability.Configuration
{
    /// <summary>
    /// A device's configuration.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// The parameter values of the configuration.
        /// </summary>
        IParameterConfiguration ParameterConfiguration { get; set; }
    }
}
