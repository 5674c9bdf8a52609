using DRAVEVIO.TELNEREX.Model.Hints;
using System.Collections.Generic;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Describes a parameter of a mapping object type
    /// </summary>
    public interface ITypeParameter 
    {
        /// <summary>
        /// The identification of the parameter. This is used for data exchange and should be the same as the property name.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Collection of hints for defining e.g. validation hints for the parameter.
        /// </summary>
        IEnumerable<Hint> ResolvingHints { get; }
    }
}
