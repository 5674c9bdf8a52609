namespace DRAVEVIO.TELNEREX.Model.Configurability.Capability
{
    /// <summary>
    /// A signal of a <see cref="FunctionBlockDescription"/>.
    /// </summary>
    public abstract class AbstractIO
    {
        /// <summary>
        /// Identifier of the signal.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Name of the signal.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Data type of the signal.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Pin number of the signal.
        /// </summary>
        public int Pin { get; set; }
    }
}
