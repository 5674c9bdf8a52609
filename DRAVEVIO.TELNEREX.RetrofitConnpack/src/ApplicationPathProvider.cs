using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.TELNEREX.MigrationTool;

namespace DRAVEVIO.TELNEREX.RetrofitConnpack
{
    /// <summary>
    /// Class providing paths to application resources.
    /// </summary>
    public class ApplicationPathProvider : IApplicationPathProvider
    {
        /// <summary>
        /// Instance is needed for the temp, registry, cache and report paths; the other paths come
        /// from static members of ApplicationPath.
        /// </summary>
        private readonly ApplicationPath _applicationPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationPathProvider"/> class.
        /// </summary>
        /// <param name="pcmKernel">IPCMKernel used to get the application root directory.</param>
        public ApplicationPathProvider(IPCMKernel pcmKernel)
        {
            // The kernel is passed on so ApplicationPath can resolve the application root
            // directory.
            _applicationPath = new ApplicationPath(pcmKernel);
        }

        /// <summary>
        /// Gets path to directory containing resources.
        /// </summary>
        /// <returns>Returns path to directory containing resources.</returns>
        public string ResourceDirectory
        {
            get 
            { 
                // Static member, so the result does not depend on the kernel given to this
                // provider.
                return ApplicationPath.ResourceDirectory; 
            }
        }

        /// <summary>
        /// Gets path to directory containing report templates.
        /// </summary>
        /// <returns>Returns path to report template directory.</returns>
        public string ReportTemplatePath
        {
            get
            {
                return ApplicationPath.ReportTemplatePath;
            }
        }

        public string ExecutionDirectory
        {
            get 
            { 
                return ApplicationPath.ExecutionDirectory; 
            }
        }

        public string PluginDirectory
        {
            get 
            { 
                return ApplicationPath.PluginDirectory; 
            }
        }

        public string TempDirectory
        {
            // Read from the kernel-based instance, unlike the static directory properties.
            get { return _applicationPath.TempDirectory; }
        }

        public string MigrationPackageRegistryPath
        {
            get { return _applicationPath.MigrationPackageRegistryPath; }
        }

        public string MigrationPackageCachePath
        {
            get { return _applicationPath.MigrationPackageCachePath; }
        }

        public string ReportOutputDirectory
        {
            // Exposed under a different name: ReportOutputDirectory returns
            // ApplicationPath.ReportDirectory.
            get { return _applicationPath.ReportDirectory; }
        }

        public string FormViewerTemplateDir
        {
            get { return ApplicationPath.FormViewerTemplateDir; }
        }

        public string DocumentationDir
        {
            // Exposed as DocumentationDir but read from ApplicationPath.DocumentationDirectory.
            get { return ApplicationPath.DocumentationDirectory; }
        }
    }
}
