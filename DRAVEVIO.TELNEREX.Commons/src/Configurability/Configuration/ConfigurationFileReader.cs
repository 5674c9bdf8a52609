/*
 * Reads a configuration from a file on disk: it picks a serializer by the file's lowercased
 * extension, collects every parameter from the mapping's old device capability description, and
 * deserializes the opened file against those parameters. A missing file raises ArgumentException,
 * and an extension with no serializer raises NotSupportedException. The serializer manager also
 * supplies the list of file formats this reader reports as supported.
 */
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAVEVIO.TELNEREX.Commons.Properties;

namespace DRAVEVIO.TELNEREX.Commons.Configurability.Configuration
{
    public class ConfigurationFileReader : IConfigurationFileReader
    {
        private readonly IConfigurationSerializerManager _serializerManager;

        public ConfigurationFileReader(IConfigurationSerializerManager serializerManager)
        {
            _serializerManager = serializerManager;
        }

        public IConfiguration ReadConfiguration(string filePath, ConfigurationMapping configurationMapping, ISerializationParameter serializationParameter)
        {
            if (!File.Exists(filePath))
                throw new ArgumentException(string.Format(Resources.exception_nonExistingFileFormat, filePath));

            var fileInfo = new FileInfo(filePath);

            // All dots are stripped and the case lowered, so a file named "settings.XML" is looked
            // up as "xml".
            var configurationSerializer = _serializerManager.GetSerializer(new FileStreamFormat { FileExtension = fileInfo.Extension.Replace(".", "").ToLower()});
            // A null serializer means the extension is unsupported; the message shows the raw
            // extension, dot included.
            if (configurationSerializer == null)
                throw new NotSupportedException(string.Format(Resources.exception_serializerUnsupportedFileExtensionFormat, fileInfo.Extension));

            var parameters = configurationMapping.OldDevice.CapabilityDescription.GetAllParameters();

            // The using block closes the stream whether DeSerialize returns or throws.
            using (var fileStream = fileInfo.OpenRead())
                return configurationSerializer.DeSerialize(fileStream, parameters, serializationParameter);
        }

        /// <summary>
        /// Only formats typed as FileExtension are kept, and each is projected anew on every read
        /// of this property.
        /// </summary>
        public IEnumerable<FileStreamFormat> SupportedFileStreamFormats { get { return _serializerManager.SupportedStreamFormats.Where(f => f.StreamFormatType == StreamFormatType.FileExtension).Select(f => new FileStreamFormat { FileExtension = f.StreamFormatIdentifier, FileFormatName = f.StreamFormatName }); } }
    }
}
