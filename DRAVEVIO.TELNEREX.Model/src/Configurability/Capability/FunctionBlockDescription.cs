using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Hints;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Model.Configurability.Capability
{
    /// <summary>
    /// A function block of a device, with its input and output signals.
    /// </summary>
    public class FunctionBlockDescription : ITypeParameter
    {
        /// <summary>
        /// Identifier of the function block.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Name of the function block.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The highest number of instances of the block.
        /// </summary>
        public int Max { get; set; }

        /// <summary>
        /// Input signals.
        /// </summary>
        public List<Input> Inputs { get; set; }

        /// <summary>
        /// Output signals.
        /// </summary>
        public List<Output> Outputs { get; set; }

        /// <summary>
        /// Not specifically used at the moment.
        /// </summary>
        public IEnumerable<Hint> ResolvingHints
        {
            get { return new List<Hint>(); }
        }
    }
}
