/*
 * Reads .rdb device configuration text into a parameter configuration and checks whether a file's
 * present and new value sets differ. DeSerialize wraps the stream in a reader, and ReadParameters
 * buffers every line. It then keeps only the lines that begin with the value-type prefix taken
 * from the serialization parameter and whose identifier matches a supplied device parameter
 * description. When more than one module section header appears, identifiers are prefixed with the
 * current module name. AreNewAndPresentValuesDifferent deserializes the same file twice, once per
 * value type, and compares the two lists entry by entry.
 */
namespace DRAVEVIO.TELNEREX.SerializerLibrary
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using DRAVEVIO.TELNEREX.Commons.Configurability;
    using DRAVEVIO.TELNEREX.Commons.Configurability.Configuration;
    using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
    using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
    using DRAVEVIO.TELNEREX.SerializerLibrary.Properties;
    using DRAVEVIO.TELNEREX.Util;

    ///<summary>
    /// The serializer for .rdb files that contain device configuration
    ///</summary>
    [System.ComponentModel.Composition.Export(typeof(IConfigurationSerializer))]

    public class RdbSerializer : IConfigurationSerializer, IRdbSerializer
    {
        public IStreamFormat SupportedStreamFormat
        {
            // A new format object is built on every read of this property.
            get { return new FileStreamFormat { FileExtension = "rdb", FileFormatName = "RDB file" }; }
        }

        public IConfiguration DeSerialize(Stream configurationStream, IEnumerable<ParameterDescription> deviceParameters, ISerializationParameter serializationParameter)
        {
            if (configurationStream == null)
            {
                throw new ArgumentNullException("configurationStream");
            }

            // Disposing the reader also closes the caller's stream, so the stream cannot be read
            // again after this call.
            using (var reader = new StreamReader(configurationStream))
            {
                var config = ReadParameterConfiguration(reader, deviceParameters, serializationParameter);
                return new DeviceConfiguration { ParameterConfiguration = config };
            }
        }

        private IParameterConfiguration ReadParameterConfiguration(StreamReader reader, IEnumerable<ParameterDescription> deviceParameters, ISerializationParameter serializationParameter)
        {
            return new DefaultParameterConfiguration { Parameters = ReadParameters(reader, deviceParameters, serializationParameter) };
        }

        private List<ConfigurationParameter> ReadParameters(StreamReader reader, IEnumerable<ParameterDescription> deviceParameters, ISerializationParameter serializationParameter)
        {
            var parameters = new List<ConfigurationParameter>();
            List<string> lines = new List<string>();
            // This prefix selects which value set is read, since present and new values sit on
            // differently prefixed lines of the same file.
            string valueTypeIdentifier = serializationParameter.GetRdbValueTypeIdentifier();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                lines.Add(line);
            }

            // Module mode is on only when two or more lines contain "[Module"; a file with a
            // single module section uses bare identifiers.
            bool isDravevioDrive = lines.Count(x => x.Contains("[Module")) > 1;
            string moduleName = string.Empty;
            foreach (var lineItem in lines)
            {
                if (isDravevioDrive && lineItem.Contains("[Module"))
                {
                    // Only bracket characters at the ends are removed, so "[Module2]" becomes
                    // "Module2" and any later line without this prefix keeps that name.
                    moduleName = lineItem.Trim(new[]{'[', ']'});
                }
                else if (lineItem.StartsWith(valueTypeIdentifier))
                {
                    string valSetWithoutIdentifier = lineItem.Substring(valueTypeIdentifier.Length);
                    // For example, module "Module2" and a remainder " Speed = 10" give the
                    // identifier "Module2_Speed" and then the value "10".
                    string identifier = isDravevioDrive ? string.Format("{0}_{1}", moduleName, valSetWithoutIdentifier.Split('=')[0].Trim()) : valSetWithoutIdentifier.Split('=')[0].Trim();
                    // Everything after the first '=' is kept as the value, and a matching line
                    // without '=' throws IndexOutOfRangeException.
                    string value = valSetWithoutIdentifier.Split(new[] { '=' }, 2)[1].Trim();
                    value = RemoveTrailingDotIfDecimal(value);
                    // Lines with no matching description are dropped silently, and SingleOrDefault
                    // throws if two descriptions share the identifier.
                    var parameter = deviceParameters.SingleOrDefault(p => p.Identifier == identifier);
                    if (parameter != null)
                        parameters.Add(new ConfigurationParameter { ParameterDescription = parameter, Value = value });
                }
            }

            return parameters;
        }

        /// <summary>
        /// All trailing dots are removed only when the rest parses as an integer: "12." and "12.."
        /// give "12", while "1.5." and "abc." are returned unchanged.
        /// </summary>
        private static string RemoveTrailingDotIfDecimal(string originalValue)
        {
            if (originalValue.Length == 0 || originalValue.Last() != '.')
            {
                return originalValue;
            }

            var withoutTrailing = originalValue.TrimEnd('.');
            int integerValue;
            if (!TELNEREXTypeConverter.TryParseInt(withoutTrailing, out integerValue))
            {
                return originalValue;
            }

            return withoutTrailing;
        }

        /// <summary>
        /// Returns true at the first difference found. Parameters that appear only among the new
        /// values are never checked.
        /// </summary>
        public bool AreNewAndPresentValuesDifferent(string filePath, IEnumerable<ParameterDescription> deviceParameters)
        {
            List<ConfigurationParameter> presentValues;
            using (var stream = File.OpenRead(filePath))
            {
                presentValues = DeSerialize(stream, deviceParameters, new RdbSerializationParameter { RdbValueType = RdbValueType.PresentConfiguration }).ParameterConfiguration.Parameters.ToList();
            }

            List<ConfigurationParameter> newValues;
            using (var stream = File.OpenRead(filePath))
            {
                newValues = DeSerialize(stream, deviceParameters, new RdbSerializationParameter { RdbValueType = RdbValueType.NewConfiguration }).ParameterConfiguration.Parameters.ToList();
            }

            foreach (ConfigurationParameter presentParameter in presentValues)
            {
                // SingleOrDefault throws if the new value set holds the same identifier twice, for
                // example from a repeated line.
                ConfigurationParameter newParameter = newValues.SingleOrDefault(x => x.ParameterDescription.Identifier == presentParameter.ParameterDescription.Identifier);
                if (newParameter == null)
                {
                    throw new Exception(string.Format(Resources.exception_noNewValueSpecified, presentParameter.ParameterDescription.Identifier));
                }

                // A numeric present value is compared as a decimal, so two spellings that parse to
                // the same number count as equal. A non-numeric new value always counts as a
                // difference.
                if (presentParameter.Value.IsNumeric())
                {
                    if (!newParameter.Value.IsNumeric())
                    {
                        return true;
                    }
                    var presentValue = TELNEREXTypeConverter.ParseDecimal(presentParameter.Value);
                    var newValue = TELNEREXTypeConverter.ParseDecimal(newParameter.Value);
                    if (presentValue != newValue)
                    {
                        return true;
                    }
                }
                else
                {
                    // Non-numeric values use ordinal, case-sensitive string equality.
                    if (presentParameter.Value != newParameter.Value)
                    {
                        return true;
                    }
                }
            }

            // Reached only when every present value has an equal new value.
            return false;
        }
    }
}
