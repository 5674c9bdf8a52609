/*
 * Packs a configuration mapping into a zip archive on disk and unpacks it again. Saving writes
 * both devices to the device registry, drops forms that no mapping object uses, writes the mapping
 * with package attributes to mapping.xml and the test suites to tests.xml in an operation
 * directory, then zips that whole directory to the target path. Opening first checks that no
 * archive entry would land outside a fresh GUID-named directory under the temp path, then extracts
 * the archive there and rebuilds the mapping from that directory, which becomes its BaseUri. Save
 * and Open share the file names and the root attribute names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ionic.Zip;

using DRAVEVIO.TELNEREX.Commons.DeviceRegistry;
using DRAVEVIO.TELNEREX.Commons.Evaluation;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Commons.Mapping.TypeResolving;
using DRAVEVIO.TELNEREX.Commons.Testing;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Forms;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Testing;

namespace DRAVEVIO.TELNEREX.Commons.Mapping
{
    /// <summary>
    /// Provides functionality to manage ConfigurationMappings in file system. 
    /// </summary>
    public class FileSystemMappingPackageManager : IMappingPackageManager
    {
        #region Fields 

        /// <summary>
        /// These are attribute names on the root MappingPackage element, written by
        /// SetPackageProperties and read by ReadPackageProperties; the timestamp is written but
        /// never read back on open.
        /// </summary>
        private const string ELEMENT_MAPPINGPACKAGE = "MappingPackage";
        private const string ELEMENT_CURRENTMAPPINGPACKAGEVERSION = "CurrentMappingPackageVersion";
        private const string ELEMENT_AUTHOR = "Author";
        private const string ELEMENT_MIGRATIONTOOLMINREQVERSION = "MigrationToolMinReqVersion";        
        private const string ELEMENT_TIMESTAMP = "Timestamp";
        private const string ELEMENT_ORDERCODETARGETPATTERN = "OrderCodeTargetPattern";

        /// <summary>
        /// Test suites file inside the operation directory; Open tolerates its absence.
        /// </summary>
        private const string TEST_FILE = "tests.xml";

        private readonly IDeviceRegistryFactory _deviceRegistryFactory;
        private readonly IFormRegistryFactory _formRegistryFactory;
        private readonly IXmlMappingSerializer _xmlMappingSerializer;
        private readonly ITestSerializer _testSerializer;        
        /// <summary>
        /// Parent of every operation directory; each new one is a subdirectory named by a fresh
        /// GUID.
        /// </summary>
        private readonly string _tempDirPath;

        private readonly ILogger _logger;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of <see cref="FileSystemMappingPackageManager"/>.
        /// </summary>
        /// <param name="deviceRegistryFactory"><see cref="IDeviceRegistryFactory"/> used for device registry handling.</param>
        /// <param name="formRegistryFactory"><see cref="IFormRegistryFactory"/> used for form registry handling.</param>
        /// <param name="xmlMappingSerializer"><see cref="IXmlMappingSerializer"/> used for mapping serialization.</param>
        /// <param name="testSerializer"><see cref="ITestSerializer"/> used for test serialization.</param>
        /// <param name="tempDirPath">Path to the temporary directory used for ConfigurationMapping handling.</param>
        /// <param name="logger">Logger.</param>
        public FileSystemMappingPackageManager(IDeviceRegistryFactory deviceRegistryFactory, 
            IFormRegistryFactory formRegistryFactory, 
            IXmlMappingSerializer xmlMappingSerializer,
            ITestSerializer testSerializer,
            string tempDirPath, 
            ILogger logger)
        {
            // No argument is checked here; a null test serializer is allowed and makes both save
            // and open skip the test file.
            _deviceRegistryFactory = deviceRegistryFactory;
            _formRegistryFactory = formRegistryFactory;
            _xmlMappingSerializer = xmlMappingSerializer;
            _testSerializer = testSerializer;            
            _tempDirPath = tempDirPath;
            _logger = logger;
        }

        #endregion

        #region IMappingPackageManager Members

        /// <summary>
        /// Saves the provided ConfigurationMapping to the provided URI. The ConfigurationMapping must
        /// be file based which means that the BaseUri of the ConfigurationMapping must point to a directory
        /// containing the DeviceRegistry and the FormRegistry or UriBase must be empty.
        /// </summary>
        /// <param name="configurationMapping">ConfigurationMapping to save.</param>
        /// <param name="packageUri">URI pointing to the target mapping package.</param>
        public void Save(ConfigurationMapping configurationMapping, Uri packageUri)
        {
            // The URI is checked first, so a null URI is reported even when the mapping is null
            // too.
            ValidateUri(packageUri);

            if (configurationMapping == null) throw new ArgumentNullException("configurationMapping");
            // A null BaseUri is accepted; GetOperationDir then creates a temp directory for it.
            if (configurationMapping.BaseUri != null && !configurationMapping.BaseUri.IsFile)
            {  
                throw new NotSupportedException(Properties.Resources.exception_fileBasedConfigurationMapping);                
            }

            _logger.Log(LogLevel.Debug, "Starting to serialize the mapping package");
            
            // GetOperationDir may assign a new BaseUri, so this call changes the mapping passed
            // in.
            string operationDirPath = GetOperationDir(configurationMapping);
            _logger.Log(LogLevel.Debug, "Serializing the device information");

            IDeviceRegistry deviceRegistry = _deviceRegistryFactory.Create(configurationMapping.DeviceUri);
            deviceRegistry.Save(configurationMapping.NewDevice);
            deviceRegistry.Save(configurationMapping.OldDevice);

            // Pruning happens before serialization, so forms no mapping object refers to are
            // removed from the registry.
            RemoveObsoleteForms(configurationMapping);

            _logger.Log(LogLevel.Debug, "Serializing the mapping");
       
            var mappingPackageElement = new XElement(ELEMENT_MAPPINGPACKAGE);

            // A mapping still named with the default text takes the package file name, so saving
            // to C:\out\pump.zip sets UiName to "pump"; this changes the caller's mapping.
            if(configurationMapping.Mapping.UiName == "New mapping")
            {
                configurationMapping.Mapping.UiName = System.IO.Path.GetFileNameWithoutExtension(packageUri.LocalPath);
            }
            SetPackageProperties(mappingPackageElement, configurationMapping);

            _xmlMappingSerializer.Serialize(configurationMapping.Mapping, mappingPackageElement);

            // Any mapping.xml already in the operation directory is overwritten.
            var doc = new XDocument(mappingPackageElement);
            doc.Save(Path.Combine(operationDirPath, "mapping.xml"));

            SaveTestFile(operationDirPath, configurationMapping.Mapping);

            _logger.Log(LogLevel.Debug, "Creating the mapping package");

            // The archive holds everything in the operation directory, not only the files written
            // above; a package opened earlier is saved back from its extracted directory because
            // Open set BaseUri to it.
            using (var zip = new ZipFile())
            {
                zip.AddDirectory(operationDirPath);
                zip.Save(packageUri.LocalPath);
            }
        }

        private void SetPackageProperties(XElement rootElement, ConfigurationMapping configurationMapping)
        {            
            // XAttribute rejects null values, so each of these mapping properties must be non-null
            // when saving; the timestamp is local time in invariant format.
            rootElement.Add(new XAttribute(ELEMENT_CURRENTMAPPINGPACKAGEVERSION, configurationMapping.CurrentPackageVersion));
            rootElement.Add(new XAttribute(ELEMENT_AUTHOR, configurationMapping.Author));
            rootElement.Add(new XAttribute(ELEMENT_TIMESTAMP, DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            rootElement.Add(new XAttribute(ELEMENT_MIGRATIONTOOLMINREQVERSION, configurationMapping.MigrationToolMinVersion));
            rootElement.Add(new XAttribute(ELEMENT_ORDERCODETARGETPATTERN, configurationMapping.OrderCodeTargetPattern));
        }


        /// <summary>
        /// Missing attributes become empty strings, so a package lacking any of them still loads.
        /// </summary>
        private void ReadPackageProperties(XElement rootElement, ConfigurationMapping configurationMapping)
        {
            configurationMapping.CurrentPackageVersion = ReadElementAttribute(rootElement, ELEMENT_CURRENTMAPPINGPACKAGEVERSION);
            configurationMapping.Author = ReadElementAttribute(rootElement, ELEMENT_AUTHOR);
            configurationMapping.MigrationToolMinVersion = ReadElementAttribute(rootElement, ELEMENT_MIGRATIONTOOLMINREQVERSION);
            configurationMapping.OrderCodeTargetPattern = ReadElementAttribute(rootElement, ELEMENT_ORDERCODETARGETPATTERN);
        }

        private static string ReadElementAttribute(XElement element, string attributeName)
        {
            var attribute = element.Attribute(attributeName);
            if (attribute != null)
            {
                return attribute.Value;
            }
            return string.Empty;
        }


        private void RemoveObsoleteForms(ConfigurationMapping configurationMapping)
        {
            // The registry comes from the mapping's FormUri, so the removals apply to the registry
            // the package later zips.
            var formRegistry = _formRegistryFactory.Create(configurationMapping.FormUri);
            var forms = formRegistry.GetAll();
            
            // Remove forms not used in any mapping object from the registry

            Func<Form, IMappingObject, bool> selector = (form, mappingObject) =>
                {
                    var formType = mappingObject.MappingObjectType as IFormMappingObjectType;
                    return formType != null && formType.Form.Id == form.Id;
                };

            foreach (var form in forms)
            {
                var mappingObject = configurationMapping.Mapping.FindMappingObject(m => selector(form, m));
                if (mappingObject == null)
                {
                    formRegistry.Remove(form);
                }
            }
        }

        /// <summary>
        /// Loads the ConfigurationMapping from the provided URI. When loading, the provided URI is used as the
        /// BaseUri of the returned ConfigurationMapping. This means that the DeviceRegistry and FormRegistry are
        /// searched from the same directory as the ConfigurationMapping.
        /// </summary>
        /// <param name="packageUri">URI pointing to the ConfigurationMapping to load.</param>
        /// <returns>Loaded ConfigurationMapping.</returns>
        public ConfigurationMapping Open(Uri packageUri)
        {
            ValidateUri(packageUri);

            // Every open gets its own GUID directory, so opening the same package twice gives two
            // independent working copies.
            var operationDir = CreateOperationDir();
            ExtractMappingPackage(packageUri.LocalPath, operationDir);
            
            var configurationMapping = Open(operationDir);
            // MappingPackageUri records the archive, while BaseUri points at the extracted
            // directory.
            configurationMapping.MappingPackageUri = packageUri;
            return configurationMapping;
        }

        public ConfigurationMapping Open(string operationDir)
        {          
            // This overload can also be called directly on a directory that is already extracted.
            if (!Directory.Exists(operationDir))
            {
                throw new ArgumentException(string.Format(Properties.Resources.exception_nonExistingOperationFolder, operationDir));
            }

            _logger.Log(LogLevel.Debug, "Starting to deserialize the mapping package");

            var evaluationStrategy = new AsyncEvaluationStrategy();
            // GetFullPath makes the URI absolute even when a relative directory is given.
            var configurationMapping = new ConfigurationMapping(evaluationStrategy) { BaseUri = new Uri(Path.GetFullPath(operationDir)) };
            
            _logger.Log(LogLevel.Debug, "Adding type parameters to TypeParameterResolver");

            var deviceRegistry = _deviceRegistryFactory.Create(configurationMapping.DeviceUri);
            // Single throws unless the registry holds exactly one device of each type, so a
            // package with zero or two new devices fails to open.
            configurationMapping.NewDevice = deviceRegistry.GetByType(DeviceType.New).Single();
            configurationMapping.OldDevice = deviceRegistry.GetByType(DeviceType.Old).Single();

            // The resolver receives the mapping with both devices already set, before
            // deserialization needs it.
            var typeParameterResolver = new DefaultTypeParameterResolver(configurationMapping, _formRegistryFactory);
           
            _logger.Log(LogLevel.Debug, "Loading the mapping XML");
            var configurationXml = XDocument.Load(Path.Combine(operationDir, "mapping.xml"));

            _logger.Log(LogLevel.Debug, "Starting to deserialize the mapping XML");
            IMapping mapping = _xmlMappingSerializer.Deserialize(configurationXml.Root, typeParameterResolver, null);

            // Package attributes are read from the same root element that was passed to the
            // deserializer.
            ReadPackageProperties(configurationXml.Root, configurationMapping);            
            configurationMapping.Mapping = mapping;

            // Tests are read last, once Mapping is assigned, since the test serializer is handed
            // the whole configuration mapping.
            ReadTestFile(operationDir, configurationMapping);

            return configurationMapping;
        }

        private void ReadTestFile(string operationDir, ConfigurationMapping configurationMapping)
        {
            // Without a test serializer, tests.xml is ignored even if present.
            if (_testSerializer == null)
            {
                return;
            }

            var fileName = Path.Combine(operationDir, TEST_FILE);
            if (File.Exists(fileName))
            {
                var file = new FileInfo(fileName);
                using (var stream = file.OpenRead())
                {
                    _testSerializer.DeSerialize(stream, configurationMapping);
                }
            }
        }

        private void SaveTestFile(string operationDir, IMapping mapping)
        {
            if (_testSerializer == null)
            {
                return;
            }

            var testSuites = new List<TestSuite>();

            // Only mapping objects that have a test suite are collected; the file is still written
            // when the list is empty.
            mapping.ForEachMappingObject(o => {
                if (o.TestSuite != null)
                {
                    testSuites.Add(o.TestSuite);
                }
            });

            var fileName = Path.Combine(operationDir, TEST_FILE);
            var file = new FileInfo(fileName);
            // FileMode.Create truncates an existing tests.xml, so no stale content is left behind.
            using (var stream = file.Open(FileMode.Create, FileAccess.ReadWrite))
            {
                _testSerializer.Serialize(testSuites, stream);
            }           
        }

        private void ValidateUri(Uri packageUri)
        {
            if (packageUri == null)
            {
                throw new ArgumentNullException("packageUri");
            }

            // IsFile is true for file-scheme URIs, including ones built from local paths.
            if (!packageUri.IsFile)
            {
                throw new NotSupportedException("Only file system URIs are supported by this manager");
            }
        }        

        private string CreateOperationDir()
        {
            // A fresh GUID means the directory almost never exists yet, so it is normally created
            // here.
            var operationDir = Path.Combine(_tempDirPath, Guid.NewGuid().ToString());
            _logger.Log(LogLevel.Debug, string.Format("Creating operation directory to {0}", operationDir));

            if (!Directory.Exists(operationDir))
            {
                Directory.CreateDirectory(operationDir);
            }
            return operationDir;
        }

        private string GetOperationDir(ConfigurationMapping configurationMapping)
        {
            _logger.Log(LogLevel.Debug, "Getting the operation directory for the configuration mapping");
            
            // An empty local path is handled the same way as a missing BaseUri.
            var operationDir = configurationMapping.BaseUri != null
                                   ? configurationMapping.BaseUri.LocalPath
                                   : string.Empty;

            // If there is not local path pointing to a directory then initialize
            // a new temporary directory and configure the configuration mapping to
            // use that as the base directory.
            if (operationDir == string.Empty)
            {
                // With temp path C:\tmp this gives C:\tmp\<guid>; storing it as BaseUri makes
                // later saves of this mapping reuse that directory.
                operationDir = Path.GetFullPath(Path.Combine(_tempDirPath, Guid.NewGuid().ToString()));
                configurationMapping.BaseUri = new Uri(operationDir);
            }

            if (!Directory.Exists(operationDir))
            {
                _logger.Log(LogLevel.Debug, string.Format("Creating operation directory to {0}", operationDir));
                Directory.CreateDirectory(operationDir);
            }

            return operationDir;
        }
        
        private void ExtractMappingPackage(string packagePath, string extractDir)
        {
            _logger.Log(LogLevel.Debug, string.Format("Extracting the mapping package {0} to {1}", packagePath, extractDir));

            // The trailing separator makes the prefix check compare whole directory names: with
            // base C:\tmp\abc\, a path under C:\tmp\abcd\ is not accepted.
            var basePath = Path.GetFullPath(extractDir);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            using (var zip = new ZipFile(packagePath))
            {
                foreach (var entry in zip)
                {
                    // An entry named ..\x.xml resolves to C:\tmp\x.xml for base C:\tmp\abc\, fails
                    // the prefix check, and the whole package is refused before any file is
                    // extracted.
                    var targetPath = Path.GetFullPath(Path.Combine(basePath, entry.FileName));
                    if (!targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException(string.Format("Mapping package entry {0} points outside the extraction directory", entry.FileName));
                    }
                }

                // Existing files are overwritten without prompting; the directory is newly
                // created, so it is normally empty.
                zip.ExtractAll(extractDir, ExtractExistingFileAction.OverwriteSilently);
            }
        }

        #endregion
    }
}
