using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Hints;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Commons.Mapping.TypeResolving
{
    /// <summary>
    /// Restores the type parameters of deserialized mapping objects.
    /// </summary>
    public interface ITypeParameterResolver
    {
        /// <summary>
        /// Resolves the parameter associated with the id and previous hints. If the
        /// type parameter can no longer be resolved, it will return null.
        /// </summary>
        /// <param name="fullTypeName">The unique name of the mapping object type.</param>
        /// <param name="id">The id.</param>
        /// <param name="resolvingHints">The resolving hints.</param>
        /// <returns></returns>
        ITypeParameter Resolve(string fullTypeName, string id, IEnumerable<Hint> resolvingHints);
    }
}
