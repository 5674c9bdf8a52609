using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Commons.Mapping.TypeRegistry
{
    /// <summary>
    /// The <see cref="IMappingObjectType"/>s exported by the plugin assemblies of a folder.
    /// </summary>
    public class PluginMappingObjectTypeRegistry : PluginRegistry<IMappingObjectType>, IMappingObjectTypeRegistry
    {
        /// <summary>
        /// Creates a new instance of <see cref="PluginMappingObjectTypeRegistry"/>.
        /// </summary>
        /// <param name="pluginPath">Folder searched for plugin assemblies, subfolders included.</param>
        /// <param name="logger">Logger.</param>
        public PluginMappingObjectTypeRegistry(string pluginPath, ILogger logger)
            : base(pluginPath, logger)
        {
        }

        /// <summary>
        /// Gets the mapping object types exported by the plugins.
        /// </summary>
        public IEnumerable<IMappingObjectType> GetMappingObjectTypes()
        {
            return Plugins;
        }

        /// <summary>
        /// Gets the plugin type with the given full name, or null.
        /// </summary>
        public IMappingObjectType GetMappingObjectType(string fullName)
        {
            return GetPlugin(fullName);
        }

        /// <summary>
        /// Builds a new instance of the named parameterized type through the constructor that
        /// matches the runtime types of the parameters, as <see cref="StaticMappingObjectTypeRegistry"/> does.
        /// </summary>
        public IParameterizedMappingObjectType GetParametrizedMappingObjectType(string fullTypeName, params ITypeParameter[] parameters)
        {
            var parameterTypes = parameters.Select(p => p.GetType()).ToArray();
            var existingType = Plugins.OfType<IParameterizedMappingObjectType>().FirstOrDefault(
                p => (string.IsNullOrEmpty(fullTypeName) || p.GetType().FullName == fullTypeName) && p.GetType().GetConstructor(parameterTypes) != null);

            return existingType == null
                ? null
                : (IParameterizedMappingObjectType) existingType.GetType().GetConstructor(parameterTypes).Invoke(parameters);
        }
    }
}
