namespace DRAVEVIO.TELNEREX.Model.Configurability.Configuration
{
    /// <summary>
    /// A device's configuration.
    /// </summary>
    public class DeviceConfiguration : IConfiguration
    {
        /// <summary>
        /// The parameter values of the configuration.
        /// </summary>
        public IParameterConfiguration ParameterConfiguration { get; set; }
    }
}
