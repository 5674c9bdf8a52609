using System.Windows.Media.Imaging;
using System.Xml.Linq;
using DRAVEVIO.TELNEREX.Commons.Configurability;
using DRAVEVIO.TELNEREX.Commons.Configurability.Capability;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Commons.Properties;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DRAVEVIO.TELNEREX.Commons.DeviceRegistry
{
    /// <summary>
    /// Provides access to device registry in the file system. 
    /// </summary>
    public class FileSystemDeviceRegistry : IDeviceRegistry
    {
        private const string OLD_DEVICE_DIR = "Old";
        private const string NEW_DEVICE_DIR = "New";

        private const string DEVICE_INFO_FILENAME = "info.xml";
        private const string DEVICE_IMAGE_FILENAME = "image.jpg";

        private const string ELEMENT_DATA = "data";
        private const string ELEMENT_NAME = "name";
        private const string ELEMENT_MANUFACTURER = "manufacturer";
        private const string ELEMENT_VERSION = "version";
        private const string ELEMENT_COM_PROTOCOL = "communicationProtocol";
        private const string ELEMENT_DESCRIPTION = "description";
        private const string ELEMENT_CAPABILITY = "capability";
        private const string ELEMENT_CAPABILITYFILEURI = "fileUri";
        private const string ELEMENT_SUPPORTFILEURI = "supportFileUri";
        private const string ELEMENT_CAPABILITYSUPPORTFILEURIS = "capabilitySupportFileUris";
        private const string ELEMENT_CONFIGURATION = "configuration";
        private const string ELEMENT_STREAMFORMATNAME = "streamFormatName";
        private const string ELEMENT_STREAMFORMATEXTENSION = "streamFormatExtension";

        public FileSystemDeviceRegistry(IDeviceRegistryConfig config, ICapabilityFileReader capabilityFileReader, ILogger logger)
        {
            BasePath = config.RegistryLocationUri.LocalPath;
            DefaultDeviceImageUri = config.DefaultDeviceImageUri;
            CapabilityFileReader = capabilityFileReader;
            Logger = logger;

            InitializeDirectoryStructure();
        }

        #region Private properties

        private string BasePath { get; set; }

        private Uri DefaultDeviceImageUri { get; set; }

        private ICapabilityFileReader CapabilityFileReader { get; set; }

        private ILogger Logger { get; set; }

        #endregion

        #region IDeviceRegistry implementation

        /// <summary>
        /// Gets all devices from this device registry.
        /// </summary>
        /// <returns>List of all devices of either type.</returns>
        public IEnumerable<Device> GetAll()
        {
            Logger.Log(LogLevel.Debug, "Getting all devices");
            var oldDevices =  GetDevicesFromPath(BasePath, DeviceType.Old);
            var newDevices = GetDevicesFromPath(BasePath,DeviceType.New);
            return oldDevices.Concat(newDevices).ToList();
        }

        /// <summary>
        /// Gets all devices of a specific type.
        /// </summary>
        /// <param name="type">Device type, either old or new.</param>
        /// <returns>List of all this type of devices.</returns>
        public IEnumerable<Device> GetByType(DeviceType type)
        {
            Logger.Log(LogLevel.Debug, string.Format("Getting devices by type: {0}", type.ToString()));
            return GetDevicesFromPath(BasePath, type);
        }

        /// <summary>
        /// Gets a device by a unique name identifier.
        /// </summary>
        /// <param name="name">A unique name.</param>
        /// <returns>Requested device, null if it's not found.</returns>
        public Device GetByName(string name)
        {
            Logger.Log(LogLevel.Debug, string.Format("Getting device by name: {0}", name));
            var devices = GetAll();

            // SingleOrDefault throws if two devices share the same name. The comparison is
            // case-sensitive and ordinal. Every device folder is read in full before the match is
            // made.
            return devices.SingleOrDefault(x => x.Name.Equals(name));
        }

        /// <summary>
        /// Removes specified device from the registry.
        /// </summary>
        /// <param name="device">Device to remove.</param>
        /// <exception cref="InvalidOperationException">When the device folder does not exist.</exception>
        /// <exception cref="ArgumentNullException">When the <paramref name="device"/> is null.</exception>
        public void Remove(Device device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            Logger.Log(LogLevel.Debug, string.Format("Removing device with name: {0}", device.Name));

            // Remove needs an existing folder. Recursive delete removes the info file, the image,
            // the capability files and anything else in that folder.
            if (!Directory.Exists(device.Folder))
            {
                throw new InvalidOperationException(string.Format(Resources.exception_DeviceNameNotFoundFormat, device.Name));
            }
            
            Directory.Delete(device.Folder, true);
            
            Logger.Log(LogLevel.Info, string.Format(Resources.log_deviceNameRemovedFormat, device.Name));
        }

        /// <summary>
        /// Saves the device info to the registry.
        /// </summary>
        /// <remarks>
        /// Saves the device image, capability files and device information to the file system.
        /// Any capability and image files in use are copied to local directory, therefore the file locks are removed.
        /// Any old files not in use by the device are also removed.
        /// </remarks>
        /// <param name="device">Device to save.</param>
        public void Save(Device device)
        {
            Logger.Log(LogLevel.Debug, string.Format("Saving device with name: {0}", device.Name));

            // Device kind decides the subfolder. Old devices live under "Old" and new devices live
            // under "New", and the info file records nothing about the kind, so the folder is the
            // only place it is kept.
            string deviceTypeDir = device.Type == DeviceType.Old ? OLD_DEVICE_DIR : NEW_DEVICE_DIR;

            // base path for device registry of current type
            var deviceTypePath = Path.Combine(BasePath, deviceTypeDir);

            // Folder of this device under the other kind in this registry, removed once the
            // device is saved under its current kind.
            string formerFolder = null;

            // Check if we already have a device path. If we do not or
            // it points to another device registry, generate a new path.
            if (String.IsNullOrEmpty(device.Folder))
            {
                device.Folder = Path.Combine(deviceTypePath, Guid.NewGuid().ToString());
            } 
            else
            {
                // A folder whose parent is not the current kind's folder is not reused. For
                // example, a device saved under Old and now typed New gets a fresh GUID folder
                // under New, and its folder under Old is removed after the save.
                string deviceRegistryPath = Path.GetDirectoryName(device.Folder);
                if (deviceTypePath != deviceRegistryPath)
                {
                    if (deviceRegistryPath == Path.Combine(BasePath, device.Type == DeviceType.Old ? NEW_DEVICE_DIR : OLD_DEVICE_DIR) && Directory.Exists(device.Folder))
                    {
                        formerFolder = device.Folder;
                    }
                    device.Folder = Path.Combine(deviceTypePath, Guid.NewGuid().ToString());
                }
            }

            // New devices must have a capability description.
            if (device.Type == DeviceType.New && device.CapabilityDescription == null)
            {
                throw new ArgumentNullException("device", string.Format(Resources.exception_capabilityFileNotSetFormat, device.Name));
            }

            if (!Directory.Exists(device.Folder))
            {
                Logger.Log(LogLevel.Debug, string.Format("Device didn't exist, creating a new directory at: {0}", device.Folder));
                Directory.CreateDirectory(device.Folder);
            }

            string targetDirectory = device.Folder;

            if (device.Type == DeviceType.Old && device.CapabilityDescription == null)
            {
                Logger.Log(LogLevel.Debug, string.Format("Saving device {0} without a capability file.", device.Name));
            }

            // Copy new capability files to device registry folder
            if (device.CapabilityDescription != null)
            {
                CopyCapabilityFiles(device, targetDirectory);
            }

            // The info file is written before obsolete files are pruned, so it is always kept by
            // the pruning that follows.
            CreateDeviceInfoXml(device, targetDirectory);

            if (device.Image != null)
            {
                CreateDeviceImage(device.Image, targetDirectory);
            }
            
            // Remove obsolete files
            RemoveObsoleteFiles(device, targetDirectory);

            if (formerFolder != null)
            {
                Directory.Delete(formerFolder, true);
            }
            
            Logger.Log(LogLevel.Info, string.Format(Resources.log_deviceNameSavedFormat, device.Name));
        }

        /// <summary>
        /// Creates a Device based on the device info files in the specified directory.
        /// </summary>
        /// <remarks>
        /// <para>Creates the device based on device information in the info.xml file.</para>
        /// <para>Creates the device image from file image.jpg located in the supplied directory. </para>
        /// <para>Loads the capability file from the uri specified in the info.xml file</para>
        /// </remarks>
        /// <param name="devicePath">Directory that contains the device files.</param>
        /// <param name="type">Type of device - new or old</param>
        /// <returns>Device created from the files in the directory.</returns>
        /// <exception cref="System.FormatException">On invalid device info XML.</exception>
        public Device GetDeviceFromPath(string devicePath, DeviceType type)
        {
            Logger.Log(LogLevel.Debug, string.Format("Getting device from path: {0}", devicePath));

            var imagePath = Path.Combine(devicePath, DEVICE_IMAGE_FILENAME);

            var device = new Device
            {
                Type = type,
                Folder = devicePath,
                Image = ReadDeviceImage(imagePath)
            };

            ReadDeviceInfo(device, devicePath);
            // The capability description is loaded only when the info file named a capability
            // file. Old devices may have none.
            if (device.CapabilityDescriptionFileUri != null)
            {
                ReadCapabilityDescription(device);
            }

            return device;
        }

        /// <summary>
        /// Reads the device image.
        /// </summary>
        /// <param name="uri">URI of the image file.</param>
        /// <returns>Device image as BitmapImage.</returns>
        /// <exception cref="ArgumentException" >If the uri of the device image is not a file uri.</exception>
        public BitmapImage ReadDeviceImage(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            // Only file URIs are accepted, because the image is read through the file system.
            if (!uri.IsFile)
            {
                throw new ArgumentException(Resources.exception_nonFileImageUri);
            }

            return ReadDeviceImage(uri.LocalPath);
        }

        /// <summary>
        /// Reads the default device image.
        /// </summary>
        /// <returns>Device image as BitmapImage.</returns>
        public BitmapImage ReadDefaultDeviceImage()
        {
            return new BitmapImage(DefaultDeviceImageUri);
        }

        #endregion

        /// <summary>
        /// Initializes directory structure for a new device registry.
        /// Creates 'New' and 'Old' subdirectories.
        /// </summary>
        private void InitializeDirectoryStructure()
        {
            // Folders are created when New or Old is missing, also in a base folder that exists.
            if (!Directory.Exists(Path.Combine(BasePath, NEW_DEVICE_DIR)) || !Directory.Exists(Path.Combine(BasePath, OLD_DEVICE_DIR)))
            {
                Logger.Log(LogLevel.Debug, string.Format("Initializing device registry folder structure for a new registry at: {0}", BasePath));

                Directory.CreateDirectory(BasePath);
                Directory.CreateDirectory(Path.Combine(BasePath, NEW_DEVICE_DIR));
                Directory.CreateDirectory(Path.Combine(BasePath, OLD_DEVICE_DIR));
            }
        }

        /// <summary>
        /// Reads the device image from the path specified.
        /// </summary>
        /// <param name="path">Path to the image file.</param>
        /// <returns>Device image as BitmapImage.</returns>
        private BitmapImage ReadDeviceImage(string path)
        {
            Logger.Log(LogLevel.Debug, string.Format("Reading device image from path: {0}", path));
            if (!File.Exists(path))
            {
                Logger.Log(LogLevel.Info, Resources.log_missingDeviceImage);
                // A missing image.jpg is not an error. The configured default image is used
                // instead.
                return ReadDefaultDeviceImage();
            }

            var returnValue = new BitmapImage();
            using (FileStream stream = File.OpenRead(path))
            {
                returnValue.BeginInit();
                // OnLoad decodes the whole image during EndInit. That lets the stream close at the
                // end of the using block without locking image.jpg, so a later save can overwrite
                // it.
                returnValue.CacheOption = BitmapCacheOption.OnLoad;
                // IgnoreImageCache forces a fresh decode. Without it, WPF could hand back a cached
                // bitmap for the same path after the file was replaced.
                returnValue.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                returnValue.UriSource = new Uri(path);
                returnValue.StreamSource = stream;
                returnValue.EndInit();
            }

            return returnValue;
        }

        /// <summary>
        /// Reads device from information from info.xml file in the specified device folder.
        /// </summary>
        /// <remarks>
        /// Loads the properties:
        /// <code>
        /// device.Name
        /// device.Manufacturer
        /// device.Version
        /// device.CapabilityDescriptionFileUri
        /// device.CapabilityStreamFormatName
        /// device.CapabilityStreamFormatExtension
        /// device.ConfigurationStreamFormatName
        /// device.ConfigurationStreamFormatExtension
        /// </code>
        /// </remarks>
        /// <param name="device">Device whose information is going to be read.</param>
        /// <param name="path">Path to the device folder containing the info.xml file.</param>
        /// <exception cref="ArgumentException">When the device info file does not exist.</exception>
        /// <exception cref="FormatException">When the device info file is in an invalid format.</exception>
        private void ReadDeviceInfo(Device device, string path)
        {
            var infoFilePath = Path.Combine(path, DEVICE_INFO_FILENAME);

            Logger.Log(LogLevel.Debug, string.Format("Reading device information file from: {0}", path));

            if (!File.Exists(infoFilePath))
            {
                throw new ArgumentException(string.Format(Resources.exception_nonExistingDeviceInfoXmlFormat, path));
            }

            XDocument deviceXml = XDocument.Load(infoFilePath);

            // Missing required elements such as name, manufacturer, description, capability, or a
            // capability child surface as NullReferenceException. That exception is rewrapped here
            // as FormatException.
            try
            {
                device.Name = deviceXml.Root.Element(ELEMENT_NAME).Value;
                device.Manufacturer = deviceXml.Root.Element(ELEMENT_MANUFACTURER).Value;
                device.Description = deviceXml.Root.Element(ELEMENT_DESCRIPTION).Value;

                // communicationProtocol and version are optional and default to an empty string.
                var commProto = deviceXml.Root.Element(ELEMENT_COM_PROTOCOL);
                device.CommunicationProtocol = commProto != null ? commProto.Value : string.Empty;
                var version = deviceXml.Root.Element(ELEMENT_VERSION);
                device.Version = version != null ? version.Value : string.Empty;

                var capability = deviceXml.Root.Element(ELEMENT_CAPABILITY);
                var supportFileItemUris = new List<Uri>();
                // An empty capability element means the device has no capability file. In that
                // case the capability URI stays null and the support list is empty, never null.
                // Value concatenates all descendant text, so any child with text counts as
                // present.
                if (!String.IsNullOrEmpty(capability.Value))
                {
                    // Stored paths are relative to the device folder and are resolved against it
                    // here. This means a registry folder can be moved without breaking its
                    // references.
                    device.CapabilityDescriptionFileUri = new Uri(Path.Combine(path, capability.Element(ELEMENT_CAPABILITYFILEURI).Value));
                    device.CapabilityStreamFormatName = capability.Element(ELEMENT_STREAMFORMATNAME).Value;
                    device.CapabilityStreamFormatExtension = capability.Element(ELEMENT_STREAMFORMATEXTENSION).Value;

                    var supportFileItems = capability.Element(ELEMENT_CAPABILITYSUPPORTFILEURIS).Elements(ELEMENT_SUPPORTFILEURI);
                    foreach (var supportFile in supportFileItems)
                    {
                        supportFileItemUris.Add(new Uri(Path.Combine(path, supportFile.Value)));
                    }
                }
                device.CapabilityDescriptionSupportFileUris = supportFileItemUris;

                var configuration = deviceXml.Root.Element(ELEMENT_CONFIGURATION);
                // Only Old devices carry a configuration element. For Old devices a missing
                // element is a format error, while for New devices it is ignored.
                if (device.Type == DeviceType.Old)
                {
                    device.ConfigurationStreamFormatName = configuration.Element(ELEMENT_STREAMFORMATNAME).Value;
                    device.ConfigurationStreamFormatExtension = configuration.Element(ELEMENT_STREAMFORMATEXTENSION).Value;
                }

            }
            catch (NullReferenceException ex)
            {
                throw new FormatException(string.Format(Resources.exception_invalidDeviceInfoXmlMarkupFormat, path), ex);
            }
        }

        private void ReadCapabilityDescription(Device device)
        {
            var streamFormat = new FileStreamFormat
            {
                FileExtension = device.CapabilityStreamFormatExtension,
                FileFormatName = device.CapabilityStreamFormatName,
            };

            Logger.Log(LogLevel.Debug, string.Format("Reading capability file for device named {0}", device.Name));
            // Support files are passed as local paths, in the order they appear in the info file.
            device.CapabilityDescription = CapabilityFileReader.Read(streamFormat, device.CapabilityDescriptionFileUri.LocalPath, device.CapabilityDescriptionSupportFileUris.Select(u => u.LocalPath));
        }

        /// <summary>
        /// Creates the device image from BitmapImage and saves it as .jpg to the device registry.
        /// </summary>
        /// <param name="bitmapImage">Image to create as BitmapImage</param>
        /// <param name="targetDir">Path to directory in device registry for the image.</param>
        private void CreateDeviceImage(BitmapImage bitmapImage, string targetDir)
        {
            Logger.Log(LogLevel.Debug, string.Format("Saving device image to {0}", targetDir));
            // The image is always re-encoded as JPEG, whatever its source format. FileMode.Create
            // replaces any existing image.jpg.
            var encoder = new JpegBitmapEncoder();
            var imagePath = Path.Combine(targetDir, DEVICE_IMAGE_FILENAME);

            encoder.Frames.Add(BitmapFrame.Create(bitmapImage));

            using (var fileStream = new FileStream(imagePath, FileMode.Create))
            {
                encoder.Save(fileStream);
            }
        }

        /// <summary>
        /// Creates the device info XML file and saves it to the device folder in the device registry.
        /// </summary>
        /// <param name="device">Device to save.</param>
        /// <param name="path">Path to device folder in device registry</param>
        private void CreateDeviceInfoXml(Device device, string path)
        {
            string infoFilePath = Path.Combine(path, DEVICE_INFO_FILENAME);

            // If the device has a capability file, save it.
            XElement capability = new XElement(ELEMENT_CAPABILITY);
            if (device.CapabilityDescription != null)
            {
                var supportFileItemsElements = new XElement(ELEMENT_CAPABILITYSUPPORTFILEURIS);
                foreach (var supportFileItem in device.CapabilityDescriptionSupportFileUris)
                {
                    // Support file paths are written relative to the device folder, which matches
                    // how ReadDeviceInfo combines them back.
                    supportFileItemsElements.Add(new XElement(ELEMENT_SUPPORTFILEURI,
                                                                FileSystem.MakeRelativePath(path, supportFileItem.LocalPath)
                                                             )
                                                );
                }

                capability.Add(new XElement(ELEMENT_CAPABILITYFILEURI,
                                    FileSystem.MakeRelativePath(path, device.CapabilityDescriptionFileUri.LocalPath)
                              ),
                               new XElement(ELEMENT_STREAMFORMATNAME, device.CapabilityStreamFormatName),
                               new XElement(ELEMENT_STREAMFORMATEXTENSION, device.CapabilityStreamFormatExtension),
                               supportFileItemsElements
                              );
            }

            var deviceElement = new XElement(ELEMENT_DATA,
                                    new XElement(ELEMENT_NAME, device.Name),
                                    new XElement(ELEMENT_MANUFACTURER, device.Manufacturer),
                                    new XElement(ELEMENT_DESCRIPTION, device.Description),
                                    new XElement(ELEMENT_VERSION, device.Version),
                                    new XElement(ELEMENT_COM_PROTOCOL, device.CommunicationProtocol),
                                    capability
                                );
            // The configuration element is written only for Old devices, mirroring the reader.
            if (device.Type == DeviceType.Old)
            {
                deviceElement.Add(new XElement(ELEMENT_CONFIGURATION,
                                        new XElement(ELEMENT_STREAMFORMATNAME, device.ConfigurationStreamFormatName),
                                        new XElement(ELEMENT_STREAMFORMATEXTENSION, device.ConfigurationStreamFormatExtension)
                                   )
                                 );
            }

            var doc = new XDocument(deviceElement);

            doc.Save(infoFilePath);
        }

        /// <summary>
        /// Enumerates all device folders in the supplied path and returns their files.
        /// </summary>
        /// <param name="deviceFolderPath">Path to the device registry folder</param>
        /// <param name="type">Type of the device</param>
        /// <returns>All devices found in the specified device registry folder.</returns>
        /// <exception cref="ArgumentException">When directories New and/or Old not found in supplied path.</exception>
        private IEnumerable<Device> GetDevicesFromPath(string deviceFolderPath, DeviceType type)
        {
            var deviceTypePath = Path.Combine(deviceFolderPath, (type == DeviceType.Old) ? OLD_DEVICE_DIR : NEW_DEVICE_DIR);

            if (!Directory.Exists(deviceTypePath))
            {
                throw new ArgumentException(Resources.exception_nonExistingFolder);
            }

            var deviceFolders = Directory.EnumerateDirectories(deviceTypePath);

            // ToList reads every device immediately. If one folder has a missing or malformed info
            // file, the whole listing throws.
            return deviceFolders
                    .Select(devicePath => GetDeviceFromPath(devicePath, type))
                    .ToList();
        }

        /// <summary>
        /// Removes unused files for a device.
        /// </summary>
        /// <remarks>Remove all files in directory except those specified in <see cref="GetFilesInUse">GetFilesInUse</see></remarks>
        /// <param name="device">Device which files are being removed.</param>
        /// <param name="targetDir">Path to the directory from which to remove the files.</param>
        private void RemoveObsoleteFiles(Device device, string targetDir)
        {
            var filesToSave = GetFilesInUse(device, targetDir);

            var allPresentFiles = Directory.EnumerateFiles(targetDir).ToList();

            // Except compares path strings ordinally. Kept paths must therefore be built exactly
            // as EnumerateFiles returns them, which is the folder combined with the file name. The
            // copy steps build them that way for files they place in the folder.
            var files = allPresentFiles.Except(filesToSave);

            foreach (string file in files.Where(File.Exists))
            {
                File.Delete(file);
            }

            Logger.Log(LogLevel.Debug, "Removing obsolete device files");
        }

        /// <summary>
        /// Enumerates all file paths used by the device in this device registry:
        /// the info file, the image file, and the capability file with its support files.
        /// </summary>
        /// <param name="device">Device whose files are being enumerated.</param>
        /// <param name="path">Path to the directory in device registry where the device files are located.</param>
        /// <returns>Enumeration of all device files used.</returns>
        private static IEnumerable<string> GetFilesInUse(Device device, string path)
        {
            // image.jpg is always kept, even when the device has no image to write, so an earlier
            // image survives a save.
            var filesInUse = new List<string>
                {
                    Path.Combine(path, DEVICE_INFO_FILENAME), 
                    Path.Combine(path, DEVICE_IMAGE_FILENAME)
                    
                };

            if (device.CapabilityDescription != null)
            {
                // A capability file that still lies outside the device folder appears in this
                // list, but it is never among the enumerated files, so it is simply not deleted.
                filesInUse.Add(device.CapabilityDescriptionFileUri.LocalPath);

                filesInUse.AddRange(device.CapabilityDescriptionSupportFileUris.Select(x => x.LocalPath));
            }

            return filesInUse;
        }

        /// <summary>
        /// Copies capability files to the device registry folder and sets their new paths to the device.
        /// </summary>
        /// <remarks>
        /// <para>The capability file is copied and its reference is set to the new path.</para>
        /// <para>The referenced support files are copied and the new paths are set to the device.</para>
        /// </remarks>
        /// <param name="device">Device which has the capability files.</param>
        /// <param name="path">Path to the device registry folder where the files are to be copied to.</param>
        private static void CopyCapabilityFiles(Device device, string path)
        {
            CopyCapabilityFile(device, path);
            CopyCapabilitySupportFiles(device, path);
        }

        /// <summary>
        /// Copy capability file.
        /// </summary>
        /// <param name="device">Device which has the capability file.</param>
        /// <param name="path">Path to the device registry folder where the file is to be copied to.</param>
        private static void CopyCapabilityFile(Device device, string path)
        {
            var capabilityFileInfo = new FileInfo(device.CapabilityDescriptionFileUri.LocalPath);
            // Only the file name is kept. Two sources with the same name, including a support file
            // with the same name as the capability file, end up at one target, and the last copy
            // wins.
            var targetPath = Path.Combine(path, capabilityFileInfo.Name);

            // Copying is skipped when the source already is the target. This happens when a device
            // is saved again from its own folder, and copying a file onto itself would fail.
            if (capabilityFileInfo.FullName != Path.GetFullPath(targetPath))
            {
                capabilityFileInfo.CopyTo(targetPath, true);
                // The URI is updated only when a copy happened. Otherwise it already points into
                // the folder.
                device.CapabilityDescriptionFileUri = new Uri(targetPath);
            }
        }

        /// <summary>
        /// Copies the capability support files.
        /// </summary>
        /// <param name="device">Device which has the support files.</param>
        /// <param name="path">Path to the device registry folder where the files are to be copied to.</param>
        private static void CopyCapabilitySupportFiles(Device device, string path)
        {
            var newFileUris = new List<Uri>();
            foreach (var supportFileUri in device.CapabilityDescriptionSupportFileUris)
            {
                var supportFileInfo = new FileInfo(supportFileUri.LocalPath);
                var targetPath = Path.Combine(path, supportFileInfo.Name);

                if (supportFileInfo.FullName != Path.GetFullPath(targetPath))
                {
                    supportFileInfo.CopyTo(targetPath, true);
                }
                // Every support URI is rebuilt from the target folder, whether or not it was
                // copied. This keeps the paths in the form pruning expects.
                newFileUris.Add(new Uri(targetPath));
            }

            // This replaces the list rather than editing it in place, so the order of the support
            // files is preserved.
            device.CapabilityDescriptionSupportFileUris = newFileUris;
        }
    }
}
