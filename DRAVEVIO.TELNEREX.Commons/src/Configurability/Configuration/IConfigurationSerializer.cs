using System.Collections.Generic;
using System.IO;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;

namespace DRAVEVIO.TELNEREX.Commons.Configurability.Configuration
{
    /// <summary>
    /// Reads configuration values from a stream, using the parameter descriptions to decide how
    /// each value is interpreted.
    /// </summary>
    public interface IConfigurationSerializer
    {
        /// <summary>
        /// Gets the stream format the serializer supports.
        /// </summary>
        /// <value>
        /// The stream format.
        /// </value>
        IStreamFormat SupportedStreamFormat { get; }

        /// <summary>
        /// Deserializes the capability configuration from the stream.
        /// </summary>
        /// <param name="configurationStream"></param>
        /// <param name="parameterDescriptions"></param>
        /// <returns></returns>
        IConfiguration DeSerialize(Stream configurationStream, IEnumerable<ParameterDescription> parameterDescriptions, ISerializationParameter serializationParameter);
    }
}
