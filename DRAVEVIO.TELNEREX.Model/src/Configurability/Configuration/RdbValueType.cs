namespace DRAVEVIO.TELNEREX.Model.Configurability.Configuration
{
    /// <summary>
    /// The values of an RDB file.
    /// </summary>
    public enum RdbValueType
    {
        /// <summary>
        /// The values of the present configuration.
        /// </summary>
        PresentConfiguration,

        /// <summary>
        /// The values of the new (initial) configuration.
        /// </summary>
        NewConfiguration
    }
}
