using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Xml.Serialization;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;

namespace DRAVEVIO.TELNEREX.Commons.Configurability.Capability
{
    /// <summary>
    /// Converts a capability description to and from a main stream plus an ordered list of support
    /// streams.
    /// </summary>
    public interface ICapabilitySerializer
    {
        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        /// <value>
        /// The logger.
        /// </value>
        ILogger Logger { get; set; }

        /// <summary>
        /// Gets the stream format the serializer supports.
        /// </summary>
        /// <value>
        /// The stream format.
        /// </value>
        IStreamFormat SupportedStreamFormat { get; }

        /// <summary>
        /// Gets the stream formats the serializer requires for serialization.
        /// </summary>
        /// <value>
        /// The support stream formats.
        /// </value>
        IEnumerable<IStreamFormat> SupportStreamFormats { get; }

        /// <summary>
        /// Serializes the specified capability description to the capability stream.
        /// The index of the support stream formats must be the same as the
        /// supportStreams.
        /// </summary>
        /// <param name="capabilityDescription">The capability description.</param>
        /// <param name="capabilityStream">The capability stream.</param>
        /// <param name="supportStreams">The support streams.</param>
        void Serialize(CapabilityDescription capabilityDescription, Stream capabilityStream, IEnumerable<Stream> supportStreams);

        /// <summary>
        /// Des the serialize from the stream the specified capability description.
	    /// The index of the support stream formats must be the same as the
        /// supportStreams.
        /// </summary>
        /// <param name="capabilityStream">The capability stream.</param>
        /// <param name="supportStreams">The support streams.</param>
        /// <returns></returns>
        CapabilityDescription DeSerialize(Stream capabilityStream, IEnumerable<Stream> supportStreams);
    }
}
