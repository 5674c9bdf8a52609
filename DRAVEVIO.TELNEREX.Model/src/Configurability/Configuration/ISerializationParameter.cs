namespace DRAVEVIO.TELNEREX.Model.Configurability.Configuration
{
    /// <summary>
    /// Options for reading a configuration file.
    /// </summary>
    public interface ISerializationParameter
    {
        /// <summary>
        /// Which values of an RDB file are read.
        /// </summary>
        RdbValueType RdbValueType { get; }

        /// <summary>
        /// Gets the line prefix of the RDB file's values to read.
        /// </summary>
        /// <returns>The line prefix.</returns>
        string GetRdbValueTypeIdentifier();
    }
}
