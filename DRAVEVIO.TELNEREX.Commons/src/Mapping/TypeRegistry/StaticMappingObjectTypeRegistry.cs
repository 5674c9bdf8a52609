/*
 * Keeps a fixed list of three mapping object type prototypes, each built with a null argument, and
 * answers lookups by their runtime type's full name. A parameterized lookup picks a prototype that
 * implements IParameterizedMappingObjectType and has a constructor matching the runtime types of
 * the given parameters. It then builds a new instance through that constructor instead of
 * returning the prototype.
 */
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using System.Collections.Generic;
using System.Linq;


namespace DRAVEVIO.TELNEREX.Commons.Mapping.TypeRegistry
{
    public class StaticMappingObjectTypeRegistry : IMappingObjectTypeRegistry
    {
        private List<IMappingObjectType> _mappingObjectTypes = new List<IMappingObjectType>();

        public StaticMappingObjectTypeRegistry()
        {
            _mappingObjectTypes.Add(new InputParameter(null));
            _mappingObjectTypes.Add(new OutputParameter(null));
            _mappingObjectTypes.Add(new FormMappingObjectType(null));
        }

        public IEnumerable<IMappingObjectType> GetMappingObjectTypes()
        {
            return _mappingObjectTypes;
        }

        public IMappingObjectType GetMappingObjectType(string fullName)
        {
            // SingleOrDefault returns null when no prototype's full name matches, and it would
            // throw if two prototypes shared a name.
            return _mappingObjectTypes.SingleOrDefault(t => t.GetType().FullName == fullName);
        }

        /// <summary>
        /// A new instance is built through the constructor that matches the runtime types of the
        /// arguments exactly.
        /// </summary>
        public IParameterizedMappingObjectType GetParametrizedMappingObjectType(string fullTypeName, params ITypeParameter[] parameters)
        {
            var parameterizedTypes = _mappingObjectTypes.Where(p => p is IParameterizedMappingObjectType);

            // Constructor matching uses the exact runtime types; for example, one parameter of
            // runtime type X looks for a constructor taking exactly X.
            var parameterTypes = parameters.Select(p => p.GetType()).ToArray();

            IMappingObjectType existingType;
            // An empty or null name drops the name check, so the first parameterized prototype
            // with a matching constructor wins.
            if (!string.IsNullOrEmpty(fullTypeName))
                existingType =
                    parameterizedTypes.FirstOrDefault(
                        p => p.GetType().FullName == fullTypeName && p.GetType().GetConstructor(parameterTypes) != null);
            else
                existingType = parameterizedTypes.FirstOrDefault(p => p.GetType().GetConstructor(parameterTypes) != null);

            if (existingType != null)
                return
                    (IParameterizedMappingObjectType) existingType.GetType().GetConstructor(parameterTypes).Invoke(parameters);

            // Null means no parameterized prototype has both the name and a matching constructor.
            return null;
        }
    }
}
