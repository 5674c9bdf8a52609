namespace DRAVEVIO.TELNEREX.Tests.Commons
{
    using System;
    using System.IO;
    using System.Linq;
    using DRAVEVIO.TELNEREX.Commons.DeviceRegistry;
    using DRAVEVIO.TELNEREX.Commons.Forms;
    using DRAVEVIO.TELNEREX.Commons.Mapping.TypeRegistry;
    using DRAVEVIO.TELNEREX.Model;
    using Xunit;
    using MappingImpl = DRAVEVIO.TELNEREX.Model.Mapping.Impl.Mapping;

    public class FormRegistryTests
    {
        [Fact]
        public void FormIsAddedUpdatedAndRemoved()
        {
            var directory = Sample.TempDirectory();
            var image = Path.Combine(directory, "logo.png");
            File.WriteAllBytes(image, new byte[] { 1 });
            var registry = new FileSystemFormRegistry(Path.Combine(directory, "forms"), Sample.XmlSerializer(new StaticMappingObjectTypeRegistry()), new TestLogger());
            var form = new Form { Name = "Settings", Description = "Asks", Html = "<p><img src=\"" + image + "\"></p>", DataFlow = new MappingImpl(null) { UiName = "Flow" } };

            registry.Add(form);

            var stored = registry.GetAll().Single();
            Assert.Equal(form.Id, stored.Id);
            Assert.Equal("Flow", stored.DataFlow.UiName);
            Assert.Contains("src=\"logo.png\"", stored.Html);
            var copiedImage = Path.Combine(stored.BaseUri.LocalPath, "logo.png");
            Assert.True(File.Exists(copiedImage));
            stored.Html += "<img src=\"" + image + "\">";
            registry.Update(stored);
            Assert.DoesNotContain(image, registry.GetAll().Single().Html);
            stored.Name = "Renamed";
            stored.Html = "<p>No image</p>";
            registry.Update(stored);
            Assert.Equal("Renamed", registry.GetAll().Single().Name);
            Assert.False(File.Exists(copiedImage));
            registry.Remove(stored);
            Assert.Empty(registry.GetAll());
            var error = Assert.Throws<InvalidOperationException>(() => registry.Update(stored));
            Assert.Equal("For-update form \"Renamed\" with GUID = \"" + stored.Id + "\" does not exist", error.Message);
        }
        [Fact]
        public void ARefusedSaveOfANewDeviceLeavesTheDeviceRegistryListable()
        {
            var directory = Sample.TempDirectory();
            var registry = new DefaultDeviceRegistryFactory(new Uri(Path.Combine(directory, "default.png")), null, new TestLogger()).Create(new Uri(Path.Combine(directory, "devices")));

            Assert.Throws<ArgumentNullException>(() => registry.Save(new Device { Name = "No capability", Type = DeviceType.New }));

            Assert.Empty(registry.GetByType(DeviceType.New));
        }
    }
}
