using System.Collections.Generic;

namespace DRAVEVIO.TELNEREX.Commons.Configurability.Capability
{
    /// <summary>
    /// Picks the capability serializer for a stream format.
    /// </summary>
    public interface ICapabilitySerializerManager
    {
        /// <summary>
        /// Gets the supported stream formats.
        /// </summary>
        /// <value>
        /// The supported stream formats.
        /// </value>
        IEnumerable<IStreamFormat> SupportedStreamFormats { get; }

        /// <summary>
        /// Returns a serializer capable of reading and writing to the stream format the capability
        /// is saved to.
        /// </summary>
        /// <param name="streamFormat"></param>
        /// <returns></returns>
        ICapabilitySerializer GetSerializer(IStreamFormat streamFormat);
    }
}
