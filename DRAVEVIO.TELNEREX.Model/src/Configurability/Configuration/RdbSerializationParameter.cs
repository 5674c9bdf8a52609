namespace DRAVEVIO.TELNEREX.Model.Configurability.Configuration
{
    /// <summary>
    /// Options for reading an RDB file: its present or its new values.
    /// </summary>
    public class RdbSerializationParameter : ISerializationParameter
    {
        /// <summary>
        /// Which values of the RDB file are read.
        /// </summary>
        public RdbValueType RdbValueType { get; set; }

        /// <summary>
        /// Gets the line prefix of the values to read: "PRESENT." or "NEW.".
        /// </summary>
        /// <returns>The line prefix.</returns>
        public string GetRdbValueTypeIdentifier()
        {
            return RdbValueType == RdbValueType.PresentConfiguration ? "PRESENT." : "NEW.";
        }
    }
}
