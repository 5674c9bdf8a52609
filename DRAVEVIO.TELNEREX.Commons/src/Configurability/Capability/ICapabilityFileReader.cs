/*
 * Contract for reading capability descriptions from files; CapabilityFileReader implements it by
 * handing each format to a serializer chosen by a serializer manager.
 */
using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;

namespace DRAVEVIO.TELNEREX.Commons.Configurability.Capability
{
    public interface ICapabilityFileReader
    {
        IEnumerable<FileStreamFormat> SupportedFileStreamFormats { get; }

        DRAVEVIO.TELNEREX.Model.Configurability.Capability.CapabilityDescription Read(IStreamFormat streamFormat, string filePath, IEnumerable<string> supportFilePaths);

        IEnumerable<FileStreamFormat> GetRequiredSupportFileFormats(FileStreamFormat capabilityFileFormat);
    }
}
