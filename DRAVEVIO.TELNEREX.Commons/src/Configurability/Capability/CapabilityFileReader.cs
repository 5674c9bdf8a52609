/*
 * Reads a capability description from a file plus ordered support files, choosing the serializer
 * through the injected serializer manager. Only stream formats of the file-extension kind are
 * offered as file formats. GetRequiredSupportFileFormats tells a caller which support files a
 * format needs, and in what order. Read must then receive the support file paths in that same
 * order, because the serializer pairs support streams with its support formats by index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;

namespace DRAVEVIO.TELNEREX.Commons.Configurability.Capability
{
    public class CapabilityFileReader : ICapabilityFileReader
    {
        public CapabilityFileReader(ICapabilitySerializerManager serializerManager)
        {
            SerializerManager = serializerManager;
        }

        private ICapabilitySerializerManager SerializerManager { get; set; }

        /// <summary>
        /// Filters lazily on each enumeration, so the result follows the manager's formats at the
        /// moment it is read; each identifier becomes the file extension.
        /// </summary>
        public IEnumerable<FileStreamFormat> SupportedFileStreamFormats
        {
            get
            {
                return SerializerManager.SupportedStreamFormats.Where(f => f.StreamFormatType == StreamFormatType.FileExtension).Select(f => new FileStreamFormat { FileExtension = f.StreamFormatIdentifier, FileFormatName = f.StreamFormatName });
            }
        }

        public IEnumerable<FileStreamFormat> GetRequiredSupportFileFormats(FileStreamFormat capabilityFileFormat)
        {

            var serializer = SerializerManager.GetSerializer(capabilityFileFormat);

            if (serializer == null)
            {
                throw new NotSupportedException(string.Format(Properties.Resources.exception_serializerUnsupportedFileExtensionFormat, capabilityFileFormat.FileExtension));
            }

            // Support streams are later opened from file paths, so a serializer that needs any
            // non-file support stream makes the whole format unsupported.
            if (serializer.SupportStreamFormats.Any(f => f.StreamFormatType != StreamFormatType.FileExtension))
            {
                throw new NotSupportedException(Properties.Resources.exception_nonFileSupportStream);
            }

            // The projection keeps the serializer's order, which is the order Read expects for
            // supportFilePaths.
            return serializer.SupportStreamFormats.Select(f => new FileStreamFormat { FileExtension = f.StreamFormatIdentifier, FileFormatName = f.StreamFormatName });
        }

        public Model.Configurability.Capability.CapabilityDescription Read(IStreamFormat streamFormat, string filePath, System.Collections.Generic.IEnumerable<string> supportFilePaths)
        {
            // An empty path is rejected the same way as a null one.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }

            var fileInfo = new FileInfo(filePath);

            // The serializer is resolved before any file is opened, so an unsupported format fails
            // without touching the disk.
            var serializer = SerializerManager.GetSerializer(streamFormat);

            if (serializer == null)
            {
                throw new NotSupportedException(string.Format(Properties.Resources.exception_serializerUnsupportedFileExtensionFormat, fileInfo.Extension));
            }

            using (var capabilityStream = fileInfo.OpenRead())
            {

                var supportFileStreams = new List<System.IO.Stream>();
                try
                {
                    // Streams are opened in the order of supportFilePaths; if one fails to open,
                    // the finally block still closes those already opened.
                    foreach (var supportFile in supportFilePaths)
                    {
                        supportFileStreams.Add(File.OpenRead(supportFile));
                    }

                    // The returned value is computed before the finally block runs, so every
                    // stream is still open during deserialization.
                    return serializer.DeSerialize(capabilityStream, supportFileStreams);
                }
                finally
                {
                    foreach (var s in supportFileStreams)
                    {
                        s.Close();
                    }
                }
            }
        }
    }
}
