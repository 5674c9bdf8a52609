/*
 * Describes a stream format by its kind, identifier and display name.
 */
namespace DRAVEVIO.TELNEREX.Commons.Configurability
{
    public interface IStreamFormat
    {
        StreamFormatType StreamFormatType { get; }

        string StreamFormatIdentifier { get; }

        string StreamFormatName { get; }
    }
}
