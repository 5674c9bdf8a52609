using System.Collections.Generic;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Describes a mapping object type that contains parameters
    /// </summary>
    public interface IParameterizedMappingObjectType : IMappingObjectType 
    {
        /// <summary>
        /// The collection of type parameters
        /// </summary>
        IEnumerable<ITypeParameter> Parameters { get; }

        /// <summary>
        /// Copies the parameterized mapping object type for the specified target mapping
        /// </summary>
        /// <param name="targetMapping">The new mapping where the copied mapping object type is placed</param>
        /// <returns>The copied mapping object type</returns>
        IParameterizedMappingObjectType Copy(ConfigurationMapping targetMapping);
    }
}
