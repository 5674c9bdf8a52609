namespace DRAVEVIO.TELNEREX.Model.Configurability.Configuration
{
    /// <summary>
    /// What the migration does with a <see cref="FunctionBlockConnection"/>.
    /// </summary>
    public enum ConnectionStatus
    {
        /// <summary>
        /// The connection is added.
        /// </summary>
        Added,

        /// <summary>
        /// The connection is removed.
        /// </summary>
        Removed
    }
}
