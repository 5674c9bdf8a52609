using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Commons.DeviceRegistry;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;

namespace DRAVEVIO.TELNEREX.Commons.Configurability.Configuration
{
    /// <summary>
    /// Loads a device configuration file and interprets it against the parameters of a
    /// configuration mapping.
    /// </summary>
    public interface IConfigurationFileReader
    {
        /// <summary>
        /// Reads the capability configuration from the path provided.
        /// </summary>
        IConfiguration ReadConfiguration(string path, ConfigurationMapping configurationMapping, ISerializationParameter serializationParameter);

        /// <summary>
        /// Gets the supported file stream formats.
        /// </summary>
        /// <value>
        /// The supported file stream formats.
        /// </value>
        IEnumerable<FileStreamFormat> SupportedFileStreamFormats { get; }
    }
}
