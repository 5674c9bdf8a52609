using System.Linq;
using DRAVEVIO.TELNEREX.Commons;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.RetrofitConnpack.Properties;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.TELNEREX.RetrofitConnpack
{
    /// <summary>
    /// Plugin registry for NsoManagers.
    /// </summary>
    public class NsoManagerPluginRegistry : PluginRegistry<INsoManager>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NsoManagerPluginRegistry"/> class.
        /// </summary>
        /// <param name="pluginPath">Path to plugins.</param>
        /// <param name="logger">Logger.</param>
        public NsoManagerPluginRegistry(string pluginPath, ILogger logger) : 
            base(pluginPath, logger)
        {
        }

        /// <summary>
        /// Gets a nsoManager from a IPCMNavigatorStructureObject.
        /// </summary>
        /// <param name="nso">Nso to get nsoManager for.</param>
        /// <returns>The NsoManager.</returns>
        public INsoManager GetNsoManager(IPCMNavigatorStructureObject nso)
        {
            // The lookup goes by the NSO's object type name, so two NSOs of the same type always
            // get the same manager.
            return this.GetNsoManager(nso.PCMObjectType.Name);
        }
        
        /// <summary>
        /// Gets a NsoManager from a device.
        /// </summary>
        /// <param name="device">Device to get nsoManager for.</param>
        /// <returns>The NsoManager that supports the specified device.</returns>
        public INsoManager GetNsoManager(Device device)
        {
            // Only devices whose capability description is a PCMCapabilityDescription carry a PCM
            // object type name; any other kind, or none, is rejected.
            var pcmCapabilityDescription = device.CapabilityDescription as PCMCapabilityDescription;
            if (pcmCapabilityDescription == null)
            {
                throw new ConfigurationToolException(Resources.message_notPCMCapabilityDescription);
            }

            return this.GetNsoManager(pcmCapabilityDescription.PCMObjectTypeName);
        }
        
        /// <summary>
        /// Gets a NsoManager from a PCM object type name.
        /// </summary>
        /// <param name="pcmObjectTypeName">PCM object type name.</param>
        /// <returns>The NsoManager that supports the specified pcm object type.</returns>
        private INsoManager GetNsoManager(string pcmObjectTypeName)
        {
            // SingleOrDefault throws if more than one plugin claims the same type name, so each
            // PCM object type must be supported by at most one loaded plugin.
            var nsoManager = 
                this.Plugins.SingleOrDefault(
                    (p) => p.IsSupportedPcmObjectTypeName(pcmObjectTypeName));
            
            // No matching plugin is reported as a ConfigurationToolException naming the type,
            // never as a null return.
            if (nsoManager == null)
            {
                throw new ConfigurationToolException(
                    string.Format(Resources.message_UnsupportedPCMObjectType, pcmObjectTypeName));
            }

            return nsoManager;
        }
    }
}
