using System.Collections.Generic;

namespace DRAVEVIO.TELNEREX.Commons.Configurability.Configuration
{
    /// <summary>
    /// Picks the configuration serializer for a stream format, in the same way as the capability
    /// manager.
    /// </summary>
    public interface IConfigurationSerializerManager
    {
        /// <summary>
        /// Gets the supported stream formats.
        /// </summary>
        /// <value>
        /// The supported stream formats.
        /// </value>
        IEnumerable<IStreamFormat> SupportedStreamFormats { get; }

        /// <summary>
        /// Returns a serializer capable of reading and writing to the stream format
        /// of the configuration is saved to.
        /// </summary>
        /// <param name="streamFormat"></param>
        /// <returns></returns>
        IConfigurationSerializer GetSerializer(IStreamFormat streamFormat);
    }
}
