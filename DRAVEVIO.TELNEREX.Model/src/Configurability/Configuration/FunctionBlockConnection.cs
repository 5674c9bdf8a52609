using DRAVEVIO.TELNEREX.Model.Configurability.Capability;

namespace DRAVEVIO.TELNEREX.Model.Configurability.Configuration
{
    /// <summary>
    /// A connection from an output signal of one function block instance to an input signal of
    /// another, added or removed by the migration.
    /// </summary>
    public class FunctionBlockConnection
    {
        /// <summary>
        /// The block the signal comes from.
        /// </summary>
        public FunctionBlockDescription SourceBlock { get; set; }

        /// <summary>
        /// The instance of the source block.
        /// </summary>
        public int SourceBlockInstanceNumber { get; set; }

        /// <summary>
        /// The source block's output signal.
        /// </summary>
        public Output SourceSignal { get; set; }

        /// <summary>
        /// The block the signal goes to.
        /// </summary>
        public FunctionBlockDescription TargetBlock { get; set; }

        /// <summary>
        /// The instance of the target block.
        /// </summary>
        public int TargetBlockInstanceNumber { get; set; }

        /// <summary>
        /// The target block's input signal.
        /// </summary>
        public Input TargetSignal { get; set; }

        /// <summary>
        /// Whether the connection is added or removed.
        /// </summary>
        public ConnectionStatus ConnectionStatus { get; set; }
    }
}
