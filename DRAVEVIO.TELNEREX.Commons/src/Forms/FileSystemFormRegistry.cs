using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using DRAVEVIO.TELNEREX.Util;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Commons.Configurability;
using DRAVEVIO.TELNEREX.Commons.Mapping;
using DRAVEVIO.TELNEREX.Model.Forms;
using DRAVEVIO.TELNEREX.Commons.Properties;

namespace DRAVEVIO.TELNEREX.Commons.Forms
{
    /// <summary>
    /// FileSystemFormRegistry is a Form registry stored in file system.
    /// </summary>
    public class FileSystemFormRegistry : IFormRegistry
    {
        private const string FORM_INFO_FILE = "form.xml";
        private const string FORM_HTML_FILE = "form.html";

        private readonly string _path;
        private readonly IXmlMappingSerializer _mappingSerializer;

        private ILogger Logger { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="path">Form registry path.</param>
        /// <param name="mappingSerializer">The XmlMappingSerializer.</param>
        /// <param name="logger">The ILogger.</param>
        /// <exception cref="ArgumentNullException">Thrown if any mandatory dependency is missing.</exception>
        public FileSystemFormRegistry(string path, IXmlMappingSerializer mappingSerializer, ILogger logger)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            // The registry root is resolved to an absolute path once, so every form directory
            // derived from it is absolute and can back a file Uri.
            _path = Path.GetFullPath(path);
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }

            // The mapping serializer is not null-checked here; reading or writing any form info
            // file dereferences it.
            _mappingSerializer = mappingSerializer;
            Logger = logger;
        }

        /// <summary>
        /// Gets the Form Registry path.
        /// 
        /// The "Plug & Play" part of the toolchain sees each form directory
        /// to be direct subpath of the Registry root.
        /// 
        /// Therefore, the "path" constructor parameter is actually the
        /// Registry path, and the _path property has one subdirectory in it
        /// name "left" at the end: "<ar_library>/[<application_package>/]forms/<form_guid>"
        /// One need to go one level up to get the actual Registry root path.
        /// 
        /// This wrapper function here is a crutch to make the FileSystemUriRegistry
        /// to work similar as the other registry types when stored to the
        /// evaluation summary.
        /// </summary>
        /// <param name="formBasePath">The actual Path given as the "path" constructor parameter.</param>
        /// <returns>Parent directory path.</returns>
        public static string GetRegistryPath(string formBasePath)
        {
            // Parent is null when the given path is a drive root, and this line then throws
            // NullReferenceException.
            return new DirectoryInfo(formBasePath).Parent.FullName;
        }

        /// <summary>
        /// Gets all forms stored in the registry. It is read from the directories in the form directory, and 
        /// described by the form info file.
        /// 
        /// Each form directory contains following:
        ///  * form.xml - serialized form information
        ///  * form.html - html data of form
        /// 
        /// Exceptions thrown: 
        /// * ArgumentException: If the form directory or form info file does not exist.
        /// * FormatException: If the form info file or form html is invalid.
        /// 
        /// </summary>
        /// <returns>All forms in the registry.</returns>
        public IEnumerable<Form> GetAll()
        {
            Logger.Log(LogLevel.Debug, String.Format("Getting forms from {0}", _path));

            // One unreadable form directory makes the whole listing throw, because
            // GetFormsFromPath loads every directory eagerly before sorting.
            return GetFormsFromPath(_path, Logger).OrderBy(x => x.Name);
        }

        /// <summary>
        /// Saves new form to registry. The Form Data Flow must be given in relative 
        /// references, as the associated serializer is called here.
        /// 
        /// Exceptions thrown: XmlMarshallingException: if serialization fails.
        /// 
        /// </summary>
        /// <param name="form">The new form.</param>
        public void Add(Form form)
        {
            if (form == null)
            {
                throw new ArgumentNullException("form");
            }

            Logger.Log(LogLevel.Debug, string.Format("Saving form {0} to file system...", form.Name));
            // A form that already has a BaseUri already owns files on disk, so adding it again
            // would attach a second directory to the same form.
            if (form.BaseUri != null)
            {
                throw new System.NotSupportedException(Resources.exception_newFormExistingFiles);
            }

            // The directory name is the form Id, so two forms with the same Id share one directory
            // and the later write overwrites the earlier one.
            var formPath = GetFormDirPath(form);
            Directory.CreateDirectory(formPath);
            // BaseUri must be set before CreateHtmlFile, which copies images and scripts into
            // BaseUri.LocalPath.
            form.BaseUri = new Uri(formPath);

            try
            {
                WriteInfoFile(formPath, form);

                CreateHtmlFile(formPath, form);
            }
            catch
            {
                // A failed add leaves no form directory behind, so the form can be added again.
                Directory.Delete(formPath, true);
                form.BaseUri = null;
                throw;
            }

            Logger.Log(LogLevel.Debug, string.Format("Form {0} saved", form.Name));
        }

        /// <summary>
        /// Copies new form to registry from template.
        /// 
        /// Exceptions thrown: XmlMarshallingException: if serialization fails.
        /// 
        /// </summary>
        /// <param name="template">The template form.</param>
        public Form CopyFromTemplate(Form template)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            Logger.Log(LogLevel.Debug, string.Format("Copying a form from template {0}", template.Name));


            var formCopy = new Form()
            { 
                Name = template.Name,
                Description = template.Description,
                Html = template.Html,
                DataFlow = (IMapping)template.DataFlow.Copy(null, null)
            };

            var formPath = GetFormDirPath(formCopy);

            Directory.CreateDirectory(formPath);
            formCopy.BaseUri = new Uri(formPath);

            // Copying the template directory brings its images and scripts along; the following
            // Update then rewrites form.xml and form.html and deletes files the HTML no longer
            // references.
            FileSystem.CopyDirectory(template.BaseUri.LocalPath, formPath,
                                            false);
            
            
            // Update form
            Update(formCopy);
            
            Logger.Log(LogLevel.Debug, string.Format("Form copied from template {0}.", template.Name));

            return formCopy;
        }

        /// <summary>
        /// Updates the existing form that exists in registry.
        /// 
        /// Exceptions thrown: 
        /// * XmlMarshallingException: if xml serialization fails.
        /// * InvalidOperationException: if form does not exist in registry.
        /// 
        /// </summary>
        /// <param name="form">An existing form in registry.</param>
        public void Update(Form form)
        {
            if (form == null)
            {
                throw new ArgumentNullException("form");
            }

            Logger.Log(LogLevel.Debug, string.Format("Updating form {0}", form.Name));

            // The directory comes from the form Id, not from BaseUri, so a form whose BaseUri
            // points elsewhere is still looked up under the registry root.
            var formDir = GetFormDirPath(form);
            if (!Directory.Exists(formDir))
            {
                var message = string.Format(Resources.exception_forUpdateFormat, form.Name, form.Id);
                Logger.Log(LogLevel.Error, message);
                throw new InvalidOperationException(message);
            }

            WriteInfoFile(formDir, form);
            // UpdateHtmlFile reads form.BaseUri, so a form passed here without a BaseUri fails
            // with NullReferenceException.
            UpdateHtmlFile(formDir, form);

            Logger.Log(LogLevel.Debug, string.Format("Updated form {0}", form.Name));
        }

        /// <summary>
        /// Removes form from registry.
        /// 
        /// Exceptions thrown: InvalidOperationException: if form does not exist in registry.
        /// 
        /// </summary>
        /// <param name="form">Form to remove.</param>
        public void Remove(Form form)
        {
            if (form == null)
            {
                throw new ArgumentNullException("form");
            }

            Logger.Log(LogLevel.Debug, string.Format("Removing form {0}", form.Name));

            var formDir = GetFormDirPath(form);
            if (!Directory.Exists(formDir))
            {
                var message = string.Format(Resources.exception_formRemovalFormat, formDir, form.Name);
                Logger.Log(LogLevel.Error, message);
                throw new InvalidOperationException(message);
            }

            // Recursive delete removes the info file, the HTML and every copied asset in one call.
            Directory.Delete(formDir, true);

            Logger.Log(LogLevel.Debug, string.Format("Form {0} removed", form.Name));
        }

        private string GetFormDirPath(Form form)
        {
            return Path.GetFullPath(Path.Combine(_path, form.Id.ToString()));
        }

        private IEnumerable<Form> GetFormsFromPath(string path, ILogger logger)
        {
            if (!Directory.Exists(path))
            {
                var message = String.Format(Resources.exception_invalidFormDirectoryFormat, path);
                logger.Log(LogLevel.Error, message);
                throw new ArgumentException(message);
            }

            // Every subdirectory is treated as a form; a stray folder without form.xml makes the
            // whole read fail.
            var formDirs = Directory.EnumerateDirectories(path);
            var forms = new List<Form>();
            foreach (var formDir in formDirs)
            {
                forms.Add(GetFormFromPath(formDir, logger));
            }

            return forms;
        }

        private Form GetFormFromPath(string formDir, ILogger logger)
        {
            var infoFile = Path.Combine(formDir, FORM_INFO_FILE);
            if (!File.Exists(infoFile))
            {
                var message = String.Format(Resources.exception_formInfoFileNotFoundFormat, infoFile);
                logger.Log(LogLevel.Error, message);
                throw new ArgumentException(message);
            }

            // XDocument.Load throws XmlException for malformed XML, which is raised outside the
            // try below and therefore is not logged as an invalid form.
            var xmlRoot = XDocument.Load(infoFile);

            try
            {
                var formTag = xmlRoot.Element("form");
                if (formTag == null)
                {
                    throw new FormatException(String.Format(Resources.exception_formInfoFileNonExistingFormTagFormat, infoFile));
                }

                var nameTag = formTag.Element("name");
                if (nameTag == null)
                {
                    throw new FormatException(string.Format(Resources.exception_formInfoFileNonExistingNameTagFormat, infoFile));
                }

                var descriptionTag = formTag.Element("description");
                if (descriptionTag == null)
                {
                    throw new FormatException(string.Format(Resources.exception_formInfoFileNonExistingDescriptionTagFormat, infoFile));
                }

                var dataFlowTag = formTag.Element("dataFlow");
                if (dataFlowTag == null)
                {
                    throw new FormatException(string.Format(Resources.exception_formInfoFileNonExistingDataFlowTag, infoFile));
                }

                var dataFlow = _mappingSerializer.Deserialize(dataFlowTag,
                    new FormDataFlowTypeParameterResolver(), null);

                var formHtmlFileName = Path.GetFullPath(Path.Combine(formDir, FORM_HTML_FILE));
                if (!File.Exists(formHtmlFileName))
                {
                    throw new FormatException(string.Format(Resources.exception_formMissingHtmlFormat, formDir));
                }

                var formHtml = File.ReadAllText(formHtmlFileName);

                return new Form
                {
                    Id = new Guid(formDir.Split(Path.DirectorySeparatorChar).Last()).ToString(),
                    Name = nameTag.Value,
                    Description = descriptionTag.Value,
                    Html = formHtml,
                    DataFlow = dataFlow,
                    BaseUri = new Uri(formDir)
                };
            }
            catch (FormatException)
            {
                logger.Log(LogLevel.Error, string.Format(Resources.log_invalidFormFormatFormat, formDir));
                throw;
            }
        }

        private void WriteInfoFile(string newDir, Form form)
        {
            var xDoc = new XDocument();

            var dataFlowXml = new XElement("dataFlow");
            // The data flow is written into its own element first, so the form element is
            // assembled only after serialization succeeds; a serializer failure leaves the
            // previous form.xml untouched.
            _mappingSerializer.Serialize(form.DataFlow, dataFlowXml);

            xDoc.Add(new XElement("form",
                                  new XElement("name", form.Name),
                                  new XElement("description", form.Description),
                                  dataFlowXml
                         ));

            var infoFile = Path.Combine(newDir, FORM_INFO_FILE);

            xDoc.Save(infoFile);
        }

        private static void UpdateHtmlFile(string formDir, Form form)
        {
            var htmlFile = Path.Combine(formDir, FORM_HTML_FILE);
            // ParseHtml copies referenced assets and rewrites their src values before the cleanup
            // step, so freshly referenced files are present when unused ones are removed.
            form.Html = ParseHtml(form.Html, form.BaseUri.LocalPath);
            // Cleanup must run on the rewritten HTML: it compares file names in the form directory
            // with the src values now in form.Html.
            RemoveUnusedImageFiles(form);
            File.WriteAllText(htmlFile, form.Html);
        }

        private static string CreateHtmlFile(string newDir, Form form)
        {
            var htmlFile = Path.Combine(newDir, FORM_HTML_FILE);
            form.Html = ParseHtml(form.Html, form.BaseUri.LocalPath);
            File.WriteAllText(htmlFile, form.Html);
            return Path.GetFullPath(htmlFile);
        }

        private static string ParseHtml(string html, string formDir)
        {
            var htmlDoc = new HtmlAgilityPack.HtmlDocument();
            htmlDoc.LoadHtml(html);

            var imageTags = htmlDoc.DocumentNode.SelectNodes("//img");
            // Only script tags with type text/javascript are handled; scripts without that type
            // attribute are neither copied nor protected from cleanup.
            var scriptTags = htmlDoc.DocumentNode.SelectNodes("//script[@type='text/javascript']");

            if (imageTags != null)
            {
                CopyElementSourceDependencies(imageTags, formDir);
            }
            if (scriptTags != null)
            {
                CopyElementSourceDependencies(scriptTags, formDir);
            }
            return htmlDoc.DocumentNode.OuterHtml;
        }

        private static void CopyElementSourceDependencies(IEnumerable<HtmlAgilityPack.HtmlNode> tags, string formDir)
        {
            foreach (var tag in tags)
            {
                // An inline script or an img without src has nothing to copy.
                var srcAttribute = tag.Attributes["src"];
                if (srcAttribute == null)
                {
                    continue;
                }
                var srcOriginalPath = srcAttribute.Value;
                // Only the file name is kept, so two sources with the same name in different
                // folders collapse into one file in the form directory.
                var srcNewName = Path.GetFileName(srcOriginalPath);
                var newPath = Path.Combine(formDir, srcNewName);

                if (!File.Exists(newPath)) //if image has already been copied, copying can be skipped
                {
                    File.Copy(srcOriginalPath, newPath);
                }
                srcAttribute.Value = srcNewName;
            }
        }

        private static void RemoveUnusedImageFiles(Form form)
        {
            var htmlDoc = new HtmlAgilityPack.HtmlDocument();
            htmlDoc.LoadHtml(form.Html);

            var imageTags = htmlDoc.DocumentNode.SelectNodes("//img");
            var scriptTags = htmlDoc.DocumentNode.SelectNodes("//script[@type='text/javascript']");

            var imageFiles = Directory.GetFiles(form.BaseUri.LocalPath)
                .Select(@file => new
                {
                    file,
                    fileExtension = Path.GetExtension(@file)
                })
                .Where(c => c.fileExtension != ".html" && c.fileExtension != ".xml")
                .Select(c => c.file)
                .ToList();

            foreach (var independentFile in imageFiles)
            {
                var currentFileExtension = Path.GetExtension(independentFile).ToLowerInvariant();
                if (currentFileExtension == ".js")
                {
                    if (scriptTags != null)
                    {
                        var scriptFiles = scriptTags.Select(x => x.GetAttributeValue("src", string.Empty)).ToList();
                        // Script matching uses Contains, so a src such as lib/app.js keeps app.js,
                        // whereas images below require an exact src match.
                        var fileFound = scriptFiles.Any(x => x.Contains(Path.GetFileName(independentFile)));
                        if (!fileFound)
                        {
                            File.Delete(independentFile);
                        }
                    }
                    else
                    {
                        File.Delete(independentFile);
                    }
                }
                else if (currentFileExtension == ".jpg" || currentFileExtension == ".jpeg" || currentFileExtension == ".gif" || currentFileExtension == ".png")
                {
                    if (imageTags != null)
                    {
                        var imageSources = imageTags.Select(x => x.GetAttributeValue("src", string.Empty)).ToList();
                        var fileFound = imageSources.Any(x => x == Path.GetFileName(independentFile));
                        if (!fileFound)
                        {
                            File.Delete(independentFile);
                        }
                    }
                    else
                    {
                        File.Delete(independentFile);
                    }
                }
                else if (imageTags == null || imageTags.All(x => x.GetAttributeValue("src", string.Empty) != Path.GetFileName(independentFile)))
                {
                    // Any other file type in the form directory is deleted on update unless an
                    // img refers to it.
                    File.Delete(independentFile);
                }
            }
        }
    }
}
