namespace DRAVEVIO.TELNEREX.Model.Validation
{
    /// <summary>
    /// Used for defining how a validation message formatted for a validated object.
    /// </summary>
    public enum ValidationMessageLevel
    {
        /// <summary>
        /// Validation Note, just an info message
        /// </summary>
        Note,

        /// <summary>
        /// Validaition warning
        /// </summary>
        Warning,

        /// <summary>
        /// Validation error
        /// </summary>
        Error
    }
}
