using DRAVEVIO.TELNEREX.Model.Configurability.Capability;

namespace DRAVEVIO.TELNEREX.Model.Configurability.Configuration
{
    /// <summary>
    /// Refers to a parameter of the device's <see cref="CapabilityDescription"/>, and
    /// holds a value of a parameter description.
    /// </summary>
    public class ConfigurationParameter
    {
        /// <summary>
        /// Data capability instance.
        /// </summary>
        public ParameterDescription ParameterDescription { get; set; }

        /// <summary>
        /// User-assigned value to the parameter. This value is in original int
        /// text display format.
        /// </summary>
        public string ReportFriendlyValue
        {
            get; set;
        }

        /// <summary>
        /// User-assigned value of the parameter. This value exactly matches the pcm600 parameter format,
        /// reformatting it to e.g. C# decimals will result in failure.
        /// </summary>
        public string Value { get; set; }
    }
}
