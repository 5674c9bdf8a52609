using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Hints;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Forms;
using DRAVEVIO.TELNEREX.Commons.Properties;

namespace DRAVEVIO.TELNEREX.Commons.Mapping.TypeResolving
{
	/// <summary>
	/// The default implementation of a <see cref="ITypeParameterResolver"/>
	/// </summary>
	public class DefaultTypeParameterResolver : ITypeParameterResolver
	{
		protected readonly ConfigurationMapping _configurationMapping;
		protected readonly IFormRegistryFactory _formRegistryFactory;
		
		private Dictionary<string, ITypeParameter> _parameterCache = new Dictionary<string, ITypeParameter>();

		/// <summary>
		/// Initializes a new instance of the <see cref="DefaultTypeParameterResolver"/> class.
		/// </summary>
		/// <param name="configurationMapping">The configuration mapping.</param>
		public DefaultTypeParameterResolver(ConfigurationMapping configurationMapping, IFormRegistryFactory formRegistryFactory)
		{
			this._configurationMapping = configurationMapping;
			this._formRegistryFactory = formRegistryFactory;
			this.UpdateTypeParameterCache();
		}
		
		/// <summary>Resolves the <see cref="ITypeParameter" /> instance with the specified fullTypeName and id reference.</summary>
		/// <param name="fullTypeName">Full name of the type.</param>
		/// <param name="id">The id.</param>
		/// <param name="resolvingHints">The resolving hints.</param>
		/// <returns>The resolved type parameter instance</returns>
		/// <exception cref="TypeParameterNotFoundException">If the type parameter is not defined</exception>
		public ITypeParameter Resolve(string fullTypeName, string id, IEnumerable<Hint> resolvingHints)
		{
			if (this._parameterCache.ContainsKey(fullTypeName + id))
			{
				return this._parameterCache[fullTypeName + id];
			}
			
			ITypeParameter resolvedTypeParameter = DoLookup(fullTypeName, id, resolvingHints);
			if (resolvedTypeParameter == null)
			{
				// Type parameter is not present in current capability files nor in existing forms.
				// Probably, a too old capability file version.
				throw new TypeParameterNotFoundException(string.Format(Resources.exception_typeParameterNotFound, id));
			}
			this.AddTypeParameter(resolvedTypeParameter);
			return resolvedTypeParameter;
		}

		/// <summary>
		/// This method is called internally when the cache does not contain a value for the passed 
		/// fullTypeName-id pair. It is recommended to place a call to the base DoLookup at the end of inherited,
		/// overwritten DoLookup methods.
		/// </summary>
		/// <param name="fullTypeName">Fulltypname</param>
		/// <param name="id">ID of the TypeParameter</param>
		/// <param name="resolvingHints">The resolving hints, if available </param>
		/// <returns>The resolved TypeParameter</returns>
		protected virtual ITypeParameter DoLookup(string fullTypeName, string id, IEnumerable<Hint> resolvingHints)
		{
			return null;
		}
		
		private void UpdateTypeParameterCache()
		{
			if (this._configurationMapping == null)
			{
				return;
			}

			this._parameterCache = new Dictionary<string, ITypeParameter>();
			
			this.LoadParameterDescriptions();
			this.LoadForms();
		}
		
		/// <summary>
		/// Adds a <see cref="ITypeParameter"/> instance identified by its <c>fullTypeName</c> and <c>id</c> to the cache.
		/// A later instance with the same key replaces the earlier one, so a parameter both devices share resolves
		/// to the new device's.
		/// </summary>
		/// <param name="typeParameter">The type parameter.</param>
		private void AddTypeParameter(ITypeParameter typeParameter)
		{
			this._parameterCache[typeParameter.GetType().FullName + typeParameter.Id] = typeParameter;
		}

		private void LoadParameterDescriptions()
		{
			var map = this._configurationMapping;
			var oldParameters = map.OldDevice.CapabilityDescription == null
				? new List<ParameterDescription>()
				: this.ReadDeviceParameterDescriptions(map.OldDevice.CapabilityDescription.Parameters);
			var newParameters = this.ReadDeviceParameterDescriptions(map.NewDevice.CapabilityDescription.Parameters);
			var allParameters = oldParameters.Concat(newParameters);
			foreach (var description in allParameters)
			{
				this.AddTypeParameter(description);
			}

			foreach (var fb in this._configurationMapping.NewDevice.CapabilityDescription.FunctionBlocks)
			{
				this.AddTypeParameter(fb);
			}
		}

		private List<ParameterDescription> ReadDeviceParameterDescriptions(ParameterGroup group)
		{
			var list = new List<ParameterDescription>();
			list.AddRange(group.ParameterDescriptions);
			foreach (var subGrp in group.SubGroupings)
			{
				list.AddRange(this.ReadDeviceParameterDescriptions(subGrp));
			}
			return list;
		}
		
		private void LoadForms()
		{
			var formRegistry = this._formRegistryFactory.Create(this._configurationMapping.FormUri);
			var forms = formRegistry.GetAll();
			foreach (var form in forms)
			{
				this.AddTypeParameter(form);
			}
		}
	}
}
