using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Commons.Mapping.TypeRegistry
{
	/// <summary>
	/// This is the TELNEREX implementation of a <see cref="IMappingObjectTypeRegistry"/>.
	/// The MASTER uses this implementation. The MasterMappingObjectTypeRegistry collects all
	/// <see cref="IMappingObjectType"/>s of the added internal TypeRegistries.
	/// </summary>
	public class MasterMappingObjectTypeRegistry : IMappingObjectTypeRegistry
	{
		/// <summary>
		/// Flattened list of the types from all internal registries. Null means it must be rebuilt
		/// on the next GetMappingObjectTypes call.
		/// </summary>
		private List<IMappingObjectType> _cache;

		private readonly List<IMappingObjectTypeRegistry> _internalMappingObjectTypeRegistries = new List<IMappingObjectTypeRegistry>();

		public MasterMappingObjectTypeRegistry()
		{
		}
		
		/// <summary>
		/// Adds the specified registry.
		/// </summary>
		/// <param name="registry">The registry.</param>
		public void AddRegistry(IMappingObjectTypeRegistry registry)
		{
			this._internalMappingObjectTypeRegistries.Add(registry);
			// Clear the cache so the next query sees the changed set of registries.
			this._cache = null;
		}

		public void RemoveRegistry(IMappingObjectTypeRegistry registry)
		{
			this._internalMappingObjectTypeRegistries.Remove(registry);
			this._cache = null;
		}
		
		/// <summary>
		/// Gets all mapping object types of the added type registries.
		/// </summary>
		/// <returns>All mapping object types of the aded internal type registries</returns>
		public IEnumerable<IMappingObjectType> GetMappingObjectTypes()
		{
			if (this._cache == null)
			{
				this._cache = new List<IMappingObjectType>();
				foreach (IMappingObjectTypeRegistry reg in this._internalMappingObjectTypeRegistries)
				{
					// Types are not deduplicated, so a type offered by two registries appears
					// twice. The list is built once and is only rebuilt after a registry is added
					// or removed.
					this._cache.AddRange(reg.GetMappingObjectTypes());
				}
			}
			return this._cache;
		}

		/// <summary>
		/// Gets the mapping object type with the specified type.
		/// </summary>
		/// <param name="fullTypeName">The full type of the MappingObjectType with parameters.</param>
		/// <returns>
		/// The matching mapping object type, or null if no matching mapping object type has been found.
		/// </returns>
		public IMappingObjectType GetMappingObjectType(string fullTypeName)
		{
			// Registries are asked in the order they were added and the first non-null answer
			// wins, so an earlier registry hides a later one with the same type name.
			foreach (IMappingObjectTypeRegistry reg in this._internalMappingObjectTypeRegistries)
			{
				IMappingObjectType candidate = reg.GetMappingObjectType(fullTypeName);
				if (candidate != null)
				{
					return candidate;
				}
			}
			return null;
		}

		public IParameterizedMappingObjectType GetParametrizedMappingObjectType(string fullTypeName, params ITypeParameter[] parameters)
		{
			foreach (IMappingObjectTypeRegistry reg in this._internalMappingObjectTypeRegistries)
			{
				IParameterizedMappingObjectType candidate = reg.GetParametrizedMappingObjectType(fullTypeName, parameters);
				if (candidate != null)
				{
					return candidate;
				}
			}
			return null;
		}
	}
}
