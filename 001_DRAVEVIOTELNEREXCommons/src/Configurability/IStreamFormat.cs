namespace DRAVEVIO.TELNEREX.Commons.Configurability
{
    /// <summary>
    /// The only format kind defined so far; the file reader rejects serializers whose support
    /// formats are of any other kind.
    /// </summary>
    public enum StreamFormatType
    {
        FileExtension
    }

    public interface IStreamFormat
    {
        StreamFormatType StreamFormatType { get; }

        /// <summary>
        /// For FileExtension formats this holds the extension itself.
        /// </summary>
        string StreamFormatIdentifier { get; }

        string StreamFormatName { get; }
    }
}
