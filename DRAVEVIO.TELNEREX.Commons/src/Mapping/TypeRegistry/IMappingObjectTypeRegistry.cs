using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Commons.Mapping.TypeRegistry
{
    /// <summary>
    /// Catalogue of the mapping object types available to mapping graphs.
    /// </summary>
    public interface IMappingObjectTypeRegistry
    {
        /// <summary>
        /// Gets the supported <see cref="IMappingObjectType"/>s for the mapping graph
        /// represented with this version of the system.
        /// </summary>
        /// <returns></returns>
        IEnumerable<IMappingObjectType> GetMappingObjectTypes();

        /// <summary>
        /// Gets the mapping object with the unique type name provided.
        /// The type name does not contain the type parameters. If you need to specify the
        /// type parameter, then use GetParametrizedMappingObjectType.
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        IMappingObjectType GetMappingObjectType(string fullName);

        /// <summary>
        /// Gets the parametrized mapping object result for the mapping type name and the 
        /// type parameters.
        /// </summary>
        /// <param name="fullTypeName"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        IParameterizedMappingObjectType GetParametrizedMappingObjectType(string fullTypeName, params ITypeParameter[] parameters);
    }
}
