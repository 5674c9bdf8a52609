/*
 * Tests the file-system form registry and the default device registry against fresh temporary
 * folders. Forms are added, updated and removed. Local image and script paths in a form's HTML are
 * copied next to the stored form and rewritten to bare file names. A failed add must leave nothing
 * behind. The device registry tests cover a refused save, creation on a folder that already
 * exists, and moving a device's files when its type changes between New and Old.
 */
namespace DRAVEVIO.TELNEREX.Tests.Commons
{
    using System;
    using System.IO;
    using System.Linq;
    using DRAVEVIO.TELNEREX.Commons.DeviceRegistry;
    using DRAVEVIO.TELNEREX.Commons.Forms;
    using DRAVEVIO.TELNEREX.Commons.Mapping.TypeRegistry;
    using DRAVEVIO.TELNEREX.Model;
    using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
    using Xunit;
    using MappingImpl = DRAVEVIO.TELNEREX.Model.Mapping.Impl.Mapping;

    public class FormRegistryTests
    {
        [Fact]
        public void FormIsAddedUpdatedAndRemoved()
        {
            var directory = Sample.TempDirectory();
            var image = Path.Combine(directory, "logo.png");
            // A one-byte file is enough, since only its presence and name matter to the registry.
            File.WriteAllBytes(image, new byte[] { 1 });
            var registry = new FileSystemFormRegistry(Path.Combine(directory, "forms"), Sample.XmlSerializer(new StaticMappingObjectTypeRegistry()), new TestLogger());
            var form = new Form { Name = "Settings", Description = "Asks", Html = "<p><img src=\"" + image + "\"></p>", DataFlow = new MappingImpl(null) { UiName = "Flow" } };

            registry.Add(form);

            var stored = registry.GetAll().Single();
            Assert.Equal(form.Id, stored.Id);
            Assert.Equal("Flow", stored.DataFlow.UiName);
            // Add rewrote the absolute image path in the HTML to the bare file name and copied the
            // file into the form's own folder under BaseUri.
            Assert.Contains("src=\"logo.png\"", stored.Html);
            var copiedImage = Path.Combine(stored.BaseUri.LocalPath, "logo.png");
            Assert.True(File.Exists(copiedImage));
            stored.Html += "<img src=\"" + image + "\">";
            registry.Update(stored);
            // A second reference to the same absolute path, added after storing, is rewritten
            // again by Update.
            Assert.DoesNotContain(image, registry.GetAll().Single().Html);
            stored.Name = "Renamed";
            stored.Html = "<p>No image</p>";
            registry.Update(stored);
            Assert.Equal("Renamed", registry.GetAll().Single().Name);
            // Once the HTML no longer refers to logo.png, Update deletes the copied image from the
            // form folder.
            Assert.False(File.Exists(copiedImage));
            registry.Remove(stored);
            Assert.Empty(registry.GetAll());
            var error = Assert.Throws<InvalidOperationException>(() => registry.Update(stored));
            // Updating a removed form throws, and the message quotes the form's current name and
            // its Id.
            Assert.Equal("For-update form \"Renamed\" with GUID = \"" + stored.Id + "\" does not exist", error.Message);
        }

        [Fact]
        public void UpdateKeepsInlineScriptsImagesWithoutSourceAndEveryReferencedImage()
        {
            var directory = Sample.TempDirectory();
            // Upper-case LOGO.PNG keeps its case in the stored folder, as the ordinal sort in the
            // final assertion shows.
            var files = new[] { "LOGO.PNG", "icon.svg", "app.js" }.Select(n => Path.Combine(directory, n)).ToList();
            files.ForEach(f => File.WriteAllBytes(f, new byte[] { 1 }));
            var registry = new FileSystemFormRegistry(Path.Combine(directory, "forms"), Sample.XmlSerializer(new StaticMappingObjectTypeRegistry()), new TestLogger());
            var form = new Form { Name = "Assets", Html = "<img alt=\"none\"><img src=\"" + files[0] + "\"><img src=\"" + files[1] + "\"><script type=\"text/javascript\">var a = 1;</script><script type=\"text/javascript\" src=\"" + files[2] + "\"></script>", DataFlow = new MappingImpl(null) { UiName = "Flow" } };

            registry.Add(form);
            // Update right after Add, with the HTML already holding bare names, must not drop any
            // referenced file.
            registry.Update(form);

            // The folder must hold the three referenced assets plus form.html and form.xml; under
            // the ordinal sort "LOGO.PNG" comes before the lower-case names.
            Assert.Equal(new[] { "LOGO.PNG", "app.js", "form.html", "form.xml", "icon.svg" }, Directory.GetFiles(form.BaseUri.LocalPath).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            // The inline script without src stays in the stored HTML, and the img with only alt
            // adds no file to the folder.
            Assert.Contains("var a = 1;", registry.GetAll().Single().Html);
        }

        [Fact]
        public void AFailedAddLeavesNoFormBehindAndCanBeRetried()
        {
            var directory = Sample.TempDirectory();
            var image = Path.Combine(directory, "missing.png");
            var registry = new FileSystemFormRegistry(Path.Combine(directory, "forms"), Sample.XmlSerializer(new StaticMappingObjectTypeRegistry()), new TestLogger());
            var form = new Form { Name = "Retry", Html = "<img src=\"" + image + "\">", DataFlow = new MappingImpl(null) { UiName = "Flow" } };

            // The absent image makes Add throw an IOException; afterwards GetAll must list no
            // form, and once the file exists the same form object can be added.
            Assert.ThrowsAny<IOException>(() => registry.Add(form));
            Assert.Empty(registry.GetAll());

            File.WriteAllBytes(image, new byte[] { 1 });
            registry.Add(form);
            Assert.Equal("Retry", registry.GetAll().Single().Name);
        }
        [Fact]
        public void ARefusedSaveOfANewDeviceLeavesTheDeviceRegistryListable()
        {
            var directory = Sample.TempDirectory();
            var registry = new DefaultDeviceRegistryFactory(new Uri(Path.Combine(directory, "default.png")), null, new TestLogger()).Create(new Uri(Path.Combine(directory, "devices")));

            // A New device without a CapabilityDescription is refused with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => registry.Save(new Device { Name = "No capability", Type = DeviceType.New }));

            // The refused save must leave nothing behind that would break or appear in listing by
            // type.
            Assert.Empty(registry.GetByType(DeviceType.New));
        }

        [Fact]
        public void AnExistingDeviceRegistryFolderGetsItsNewAndOldFolders()
        {
            var directory = Sample.TempDirectory();

            // The registry is created directly on the temp directory, which already exists; GetAll
            // must still succeed and return nothing.
            var registry = new DefaultDeviceRegistryFactory(new Uri(Path.Combine(directory, "default.png")), null, new TestLogger()).Create(new Uri(directory));

            Assert.Empty(registry.GetAll());
        }

        [Fact]
        public void ADeviceSavedUnderTheOtherTypeLeavesItsFormerFolder()
        {
            var directory = Sample.TempDirectory();
            var capabilityFile = Path.Combine(directory, "relay.xml");
            File.WriteAllText(capabilityFile, "<CapabilityDescription />");
            var devices = Path.Combine(directory, "devices");
            var registry = new DefaultDeviceRegistryFactory(new Uri(Path.Combine(directory, "default.png")), null, new TestLogger()).Create(new Uri(devices));
            // The capability file relay.xml is expected to be copied into the device's folder on
            // save.
            var device = new Device { Name = "Relay", Type = DeviceType.New, CapabilityDescription = new CapabilityDescription(), CapabilityDescriptionFileUri = new Uri(capabilityFile) };
            registry.Save(device);

            device.Type = DeviceType.Old;
            registry.Save(device);

            // After saving again with Type Old, the New folder has no device subfolder, and the
            // Old folder has exactly one, which holds relay.xml.
            Assert.Empty(Directory.GetDirectories(Path.Combine(devices, "New")));
            var folder = Directory.GetDirectories(Path.Combine(devices, "Old")).Single();
            Assert.True(File.Exists(Path.Combine(folder, "relay.xml")));
        }
    }
}
