/*
 * Checks how the plugin registry, built over the plugin folder, picks the manager for a device's
 * object type. A known type resolves to a manager class from the plugins. An object type
 * registered only in the kernel is refused with a message naming it. A device whose capability
 * description is empty is refused as well.
 */
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.Stub;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.RetrofitConnpack;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.Connpack
{
    public class NsoManagerPluginRegistryTests
    {
        [Fact]
        public void TheManagerOfAnObjectTypeIsFoundAmongThePluginsAndAnUnsupportedTypeIsRefused()
        {
            var host = new Host();
            // "XYZ" is added to the kernel so that creating the object succeeds, and the refusal
            // below can only come from the registry finding no plugin for it.
            host.Kernel.AddObjectType(new PCMObjectType("XYZ", DataStructureObjectType.SystemManaged), null);
            var registry = new NsoManagerPluginRegistry(Host.PluginFolder(), new PCMLogger());

            var manager = registry.GetNsoManager(host.Logic.CreateObject(host.Bay, "REF615"));
            var refused = Assert.Throws<ConfigurationToolException>(() => registry.GetNsoManager(host.Logic.CreateObject(host.Bay, "XYZ")));

            Assert.Equal("DRAVEVIO.TELNEREX.RetrofitConnpack.TigerSupport.TigerNsoManager", manager.GetType().FullName);
            Assert.Equal("Parent does not support PCM Object Type XYZ", refused.Message);
        }

        [Fact]
        public void ADeviceWithoutAPcmCapabilityDescriptionIsRefused()
        {
            var registry = new NsoManagerPluginRegistry(Host.PluginFolder(), new PCMLogger());
            var device = Host.Device();
            // A default-constructed description replaces the one Host.Device() supplies, and the
            // registry must refuse it rather than return a manager.
            device.CapabilityDescription = new DRAVEVIO.TELNEREX.Model.Configurability.Capability.CapabilityDescription();

            Assert.Throws<ConfigurationToolException>(() => registry.GetNsoManager(device));
        }
    }
}
