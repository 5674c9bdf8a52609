using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using DRAVEVIO.TELNEREX.Commons.Configurability;
using DRAVEVIO.TELNEREX.Commons.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.SerializerLibrary.Properties;

namespace DRAVEVIO.TELNEREX.SerializerLibrary
{
    /// <summary>
    /// Serializes configuration files in CSV file format.
    /// </summary>
    [Export (typeof (IConfigurationSerializer))]
    public class CsvSerializer : IConfigurationSerializer
    {
        private const char SEPARATOR = ';';

        /// <summary>
        /// Gets the supported stream format.
        /// </summary>
        /// <value>
        /// The CSV file format.
        /// </value>
        public IStreamFormat SupportedStreamFormat
        {
            get
            {
                return new FileStreamFormat { FileExtension = "csv", FileFormatName = "CSV file" };
            }
        }

        /// <summary>
        /// DeSerializes the specified configuration stream to a configuration object.
        /// </summary>
        /// <param name="configurationStream">The configuration stream.</param>
        /// <param name="deviceParameters">The device parameters which are obtained from the capability.</param>
        /// <param name="serializationParameter">Parameter to control serialization as well as to aid deserialization.</param>
        /// <returns>The configuration object.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="configurationStream"/> must not be null.</exception>
        public IConfiguration DeSerialize(Stream configurationStream, IEnumerable<ParameterDescription> deviceParameters, ISerializationParameter serializationParameter)
        {
            if (configurationStream == null)
            {
                throw new ArgumentNullException("configurationStream");
            }
            
            // Disposing the reader also closes the configuration stream.
            using (StreamReader reader = new StreamReader(configurationStream))
            {
                IParameterConfiguration parameterConfiguration = ReadParameterConfiguration (reader, deviceParameters);

                return new DeviceConfiguration
                {
                    ParameterConfiguration = parameterConfiguration,
                };
            }
        }

        private IParameterConfiguration ReadParameterConfiguration(StreamReader reader, IEnumerable<ParameterDescription> deviceParameters)
        {
            return new DefaultParameterConfiguration
            {
                Parameters = ReadParameters(reader, deviceParameters)
            };
        }

        private List<ConfigurationParameter> ReadParameters(StreamReader reader, IEnumerable<ParameterDescription> deviceParameters)
        {
            List<ConfigurationParameter> parameters = new List<ConfigurationParameter>();

            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Each line must have the form identifier;value. A line without a separator,
                // such as a blank line, holds no value and is skipped, and any fields after the
                // second are ignored.
                string[] values = line.Split(SEPARATOR);
                if (values.Length < 2)
                {
                    continue;
                }
                string identifier = values[0];
                string configurationValue = values[1];

                // Matching is exact and case-sensitive; SingleOrDefault throws if the capability
                // lists the same identifier twice, and an identifier not in the capability stops
                // the whole load.
                ParameterDescription parameterDescription = deviceParameters.SingleOrDefault(p => p.Identifier == identifier);
                if (parameterDescription == null)
                {
                    throw new InvalidOperationException(string.Format(Resources.exception_missingConfigurationFileIdentifierFormat, identifier));
                }
                
                // The value is kept as raw text, and a repeated identifier in the file adds a
                // second entry instead of replacing the first.
                parameters.Add(new ConfigurationParameter
                {
                    ParameterDescription = parameterDescription,
                    Value = configurationValue,
                });
            }

            return parameters;
        }
    }
}
