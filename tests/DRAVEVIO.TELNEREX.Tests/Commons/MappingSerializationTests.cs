/*
 * Round-trips mappings and packages through the XML serializers. A mapping is written to an
 * element and read back through a type parameter resolver that finds the package devices'
 * parameters by identifier. Plug-in mapping object types are loaded from a folder of assemblies
 * and combined with the built-in ones in a master registry. A whole package with form nodes is
 * saved to and opened from a .mpkg file, keeping only the forms its nodes use, with device data
 * held in the in-memory DeviceList.
 */
namespace DRAVEVIO.TELNEREX.Tests.Commons
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using System.Xml.Linq;
    using DRAVEVIO.TELNEREX.Commons.DeviceRegistry;
    using DRAVEVIO.TELNEREX.Commons.Forms;
    using DRAVEVIO.TELNEREX.Commons.Mapping;
    using DRAVEVIO.TELNEREX.Commons.Mapping.TypeRegistry;
    using DRAVEVIO.TELNEREX.Commons.Mapping.TypeResolving;
    using DRAVEVIO.TELNEREX.Model;
    using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
    using DRAVEVIO.TELNEREX.Model.Mapping;
    using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
    using Xunit;
    using MappingImpl = DRAVEVIO.TELNEREX.Model.Mapping.Impl.Mapping;

    public class MappingSerializationTests
    {
        [Fact]
        public void MappingReadsBackWithTheDevicesParametersAndItsConnection()
        {
            IMappingObject source, target;
            var package = Sample.Package(out source, out target);
            source.Location = new Point(10, 20);
            var serializer = Sample.XmlSerializer(new StaticMappingObjectTypeRegistry());
            var root = new XElement("MappingPackage");
            // The mapping is written as children of a bare MappingPackage root.
            serializer.Serialize(package.Mapping, root);

            package.BaseUri = new Uri(Sample.TempDirectory());
            var resolver = new DefaultTypeParameterResolver(package, new DefaultFormRegistryFactory(new TestLogger(), serializer));
            // Parsing the serialized text again means the read works from the XML alone rather
            // than from the element built in memory.
            var mapping = serializer.Deserialize(XElement.Parse(root.ToString()), resolver, null);

            var restoredSource = mapping.MappingObjects.Single(o => o.Id == source.Id);
            var restoredTarget = mapping.MappingObjects.Single(o => o.Id == target.Id);
            // The resolved types hold the very ParameterDescription instances of the devices: P1
            // of the old device on the source, Q1 of the new device on the target.
            Assert.Same(Sample.Parameter(package.OldDevice), ((InputParameter)restoredSource.MappingObjectType).ParameterDescription);
            Assert.Same(Sample.Parameter(package.NewDevice), ((OutputParameter)restoredTarget.MappingObjectType).ParameterDescription);
            Assert.Equal(new Point(10, 20), restoredSource.Location);
            Assert.Equal(target.UiName, restoredTarget.UiName);
            // The connection is rebuilt between the restored objects' own connectors.
            Assert.Same(restoredSource.Outputs.Single(), restoredTarget.Inputs.Single().InputConnections.Single().Source);
        }

        [Fact]
        public void ParameterSharedByBothDevicesResolvesToTheNewDevices()
        {
            IMappingObject source, target;
            var package = Sample.Package(out source, out target);
            package.BaseUri = new Uri(Sample.TempDirectory());
            // Renaming Q1 to P1 gives both devices a parameter with identifier P1.
            Sample.Parameter(package.NewDevice).Identifier = "P1";
            var forms = new DefaultFormRegistryFactory(new TestLogger(), Sample.XmlSerializer(new StaticMappingObjectTypeRegistry()));

            var resolver = new DefaultTypeParameterResolver(package, forms);

            // When both devices match the type name and identifier, the lookup returns the new
            // device's parameter.
            Assert.Same(Sample.Parameter(package.NewDevice), resolver.Resolve(typeof(ParameterDescription).FullName, "P1", null));
        }

        [Fact]
        public void PluginTypesLoadFromAFolderAndTheirObjectsRoundTrip()
        {
            var folder = Sample.TempDirectory();
            Directory.CreateDirectory(Path.Combine(folder, "Probe"));
            // The test assembly itself, which exports ProbeType through a MEF Export attribute, is
            // copied into a subfolder as the plug-in.
            File.Copy(typeof(ProbeType).Assembly.Location, Path.Combine(folder, "Probe", "Probe.dll"));
            var plugins = new PluginMappingObjectTypeRegistry(folder, new TestLogger());

            // Exactly one type, named Probe, is listed from the folder.
            Assert.Equal("Probe", Assert.Single(plugins.GetMappingObjectTypes()).Name);
            var registry = new MasterMappingObjectTypeRegistry();
            registry.AddRegistry(new StaticMappingObjectTypeRegistry());
            registry.AddRegistry(plugins);
            // The serializer looks types up through the master registry, so it sees both built-in
            // and plug-in type names.
            var serializer = new XmlMappingObjectSerializer(registry, new TestLogger());
            var probe = registry.GetMappingObjectType(typeof(ProbeType).FullName).CreateMappingObject(null);
            probe.UiName = "Probe 1";
            ((IDictionary<string, string>)probe.State)["unit"] = "kV";

            var element = serializer.SerializeMappingObject(probe);
            var restored = serializer.DeserializeMappingObject(element, new FormDataFlowTypeParameterResolver(), null);

            Assert.True(serializer.IsMappingObjectElement(element));
            Assert.Equal(probe.Id, restored.Id);
            Assert.Equal("Probe 1", restored.UiName);
            Assert.Equal("kV", ((IDictionary<string, string>)restored.State)["unit"]);
            // Connector Ids are kept as well as the object's own Id.
            Assert.Equal(probe.Inputs.Single().Id, restored.Inputs.Single().Id);
            Assert.Equal(probe.Outputs.Single().Id, restored.Outputs.Single().Id);
            element.SetAttributeValue("MappingObjectTypeName", "No.Such.Type");
            // An unknown type name makes deserialization throw an InvalidOperationException
            // instead of returning an object.
            Assert.Throws<InvalidOperationException>(() => serializer.DeserializeMappingObject(element, null, null));
        }

        [Fact]
        public void PluginTypesLoadBesideANativeDll()
        {
            var folder = Sample.TempDirectory();
            Directory.CreateDirectory(Path.Combine(folder, "Probe"));
            File.Copy(typeof(ProbeType).Assembly.Location, Path.Combine(folder, "Probe", "Probe.dll"));
            // A second .dll file, which is not the test assembly, sits beside Probe.dll; the
            // registry must still load Probe and list one type.
            File.WriteAllBytes(Path.Combine(folder, "Probe", "native.dll"), new byte[] { 0x4D, 0x5A, 0x90, 0x00 });

            var plugins = new PluginMappingObjectTypeRegistry(folder, new TestLogger());

            Assert.Equal("Probe", Assert.Single(plugins.GetMappingObjectTypes()).Name);
        }

        [Fact]
        public void PackageKeepsTheFormsOfItsFormNodesAndRestoresTheNodes()
        {
            IMappingObject source, target;
            var package = Sample.Package(out source, out target);
            package.BaseUri = new Uri(Sample.TempDirectory());
            package.NewDevice.Type = DeviceType.New;
            package.Author = package.MigrationToolMinVersion = package.OrderCodeTargetPattern = string.Empty;
            var serializer = Sample.XmlSerializer(new StaticMappingObjectTypeRegistry());
            var forms = new DefaultFormRegistryFactory(new TestLogger(), serializer);
            // Both forms go into the package's form folder, but only the form named Used gets a
            // node in the mapping.
            Form used = new Form { Name = "Used", Html = "<p/>", DataFlow = new MappingImpl(null) { UiName = "Flow" } };
            Form unused = new Form { Name = "Unused", Html = "<p/>", DataFlow = new MappingImpl(null) { UiName = "Flow" } };
            forms.Create(package.FormUri).Add(used);
            forms.Create(package.FormUri).Add(unused);
            // The node's UiName is expected to be the form's name, "Used", after the package is
            // reopened.
            var node = Sample.Add(package.Mapping, new FormMappingObjectType(used));
            // Devices come from DeviceList, so the manager reads no device files or images from
            // disk.
            var manager = new FileSystemMappingPackageManager(new DeviceList(), forms, serializer, null, Sample.TempDirectory(), new TestLogger());
            // The package file goes to its own temp folder, apart from the manager's working
            // folder.
            var packageUri = new Uri(Path.Combine(Sample.TempDirectory(), "Forms.mpkg"));

            manager.Save(package, packageUri);
            var opened = manager.Open(packageUri);

            var restored = opened.Mapping.MappingObjects.Single(o => o.Id == node.Id);
            Assert.Equal("Used", restored.UiName);
            Assert.Equal(used.Id, ((FormMappingObjectType)restored.MappingObjectType).Form.Id);
            // Only the used form remains in the reopened package's form folder.
            Assert.Equal(new[] { used.Id }, forms.Create(opened.FormUri).GetAll().Select(f => f.Id));
        }

        /// <summary>
        /// The package's devices, kept in memory: the device files need WPF to read the images.
        /// </summary>
        private class DeviceList : List<Device>, IDeviceRegistryFactory, IDeviceRegistry
        {
            /// <summary>
            /// Every baseUri yields this same list, so all registries share one set of devices.
            /// </summary>
            public IDeviceRegistry Create(Uri baseUri) => this;
            public IEnumerable<Device> GetAll() => this;
            public IEnumerable<Device> GetByType(DeviceType type) => this.Where(d => d.Type == type);
            /// <summary>
            /// Single throws unless exactly one device has the name.
            /// </summary>
            public Device GetByName(string name) => this.Single(d => d.Name == name);
            public void Save(Device device) => Add(device);
            /// <summary>
            /// No image is read; every Uri gives null.
            /// </summary>
            public BitmapImage ReadDeviceImage(Uri imageUri) => null;
            /// <summary>
            /// The explicit implementation forwards the interface's Remove to List.Remove and
            /// discards its bool result.
            /// </summary>
            void IDeviceRegistry.Remove(Device device) => Remove(device);
        }
    }
}
