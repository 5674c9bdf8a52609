using System;
using System.Collections.Generic;
using System.IO;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Commons.Mapping;
using DRAVEVIO.TELNEREX.MigrationTool.Properties;
using DRAVEVIO.TELNEREX.Model;
using Ionic.Zip;

namespace DRAVEVIO.TELNEREX.MigrationTool.MappingPackageRegistry
{
    /// <summary>
    /// The installed mapping packages: the package files of the registry folder, each extracted
    /// into its own folder under the cache folder and opened from there, so the folder keeps the
    /// package's signature for verification.
    /// </summary>
    public class FileSystemMappingPackageRegistry
    {
        private const string PACKAGE_SEARCH_PATTERN = "*.mpkg";

        private readonly string _registryPath;
        private readonly string _cachePath;
        private readonly IMappingPackageManager _mappingPackageManager;
        private readonly ILogger _logger;
        private volatile bool _isCancelled;

        /// <summary>
        /// Creates the registry over the folder of installed packages and the folder they are
        /// extracted into; the manager opens the extracted packages.
        /// </summary>
        public FileSystemMappingPackageRegistry(string registryPath, string cachePath, IMappingPackageManager mappingPackageManager, ILogger logger)
        {
            _registryPath = registryPath;
            _cachePath = cachePath;
            _mappingPackageManager = mappingPackageManager;
            _logger = logger;
        }

        /// <summary>
        /// True once caching has been cancelled; the packages returned are then incomplete.
        /// </summary>
        public bool IsCancelled
        {
            get { return _isCancelled; }
        }

        /// <summary>
        /// Asks a running <see cref="GetMappingPackages"/> to return before the next package.
        /// </summary>
        public void CancelMigrationPackageCaching()
        {
            _isCancelled = true;
        }

        /// <summary>
        /// Extracts, where the cached copy is missing or older, and opens every installed package,
        /// reporting progress from 0 to 100.
        /// </summary>
        /// <param name="updateProgressCallback">Receives the progress and a status text.</param>
        /// <returns>The opened packages.</returns>
        public IEnumerable<ConfigurationMapping> GetMappingPackages(Action<int, string> updateProgressCallback)
        {
            if (!Directory.Exists(_registryPath))
            {
                throw new PackageNotInstalledException(Resources.message_errorNoPackagesFound);
            }

            var packageFiles = Directory.GetFiles(_registryPath, PACKAGE_SEARCH_PATTERN);
            var toolVersion = GetType().Assembly.GetName().Version;
            var packages = new List<ConfigurationMapping>();
            for (var i = 0; i < packageFiles.Length && !_isCancelled; i++)
            {
                updateProgressCallback(100 * i / packageFiles.Length, Resources.text_extractingMigrationPackages);
                var packageDir = UpdateCache(packageFiles[i]);

                updateProgressCallback(100 * i / packageFiles.Length, Resources.text_readingCache);
                var package = _mappingPackageManager.Open(packageDir);
                package.MappingPackageUri = new Uri(packageFiles[i]);
                if (!string.IsNullOrEmpty(package.MigrationToolMinVersion) && Version.Parse(package.MigrationToolMinVersion) > toolVersion)
                {
                    throw new CompatibilityException(Resources.message_versionMismatchDetected);
                }
                packages.Add(package);
            }

            updateProgressCallback(100, Resources.text_readingCache);
            return packages;
        }

        /// <summary>
        /// The cached folder is up to date when it carries the package file's time, which it gets
        /// after a complete extraction; otherwise it is extracted again from scratch. The times are
        /// compared to the second, as file systems keep them with different precision.
        /// </summary>
        private string UpdateCache(string packagePath)
        {
            var packageDir = Path.Combine(_cachePath, Path.GetFileNameWithoutExtension(packagePath));
            var packageTime = File.GetLastWriteTimeUtc(packagePath);
            if (Directory.Exists(packageDir) && (Directory.GetLastWriteTimeUtc(packageDir) - packageTime).Duration() < TimeSpan.FromSeconds(1))
            {
                return packageDir;
            }

            _logger.Log(LogLevel.Debug, string.Format("Extracting the mapping package {0} to {1}", packagePath, packageDir));
            if (Directory.Exists(packageDir))
            {
                Directory.Delete(packageDir, true);
            }

            var basePath = Path.GetFullPath(packageDir) + Path.DirectorySeparatorChar;
            using (var zip = new ZipFile(packagePath))
            {
                // Every entry must land inside the package folder, as in the package manager.
                foreach (var entry in zip)
                {
                    if (!Path.GetFullPath(Path.Combine(basePath, entry.FileName)).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException(string.Format("Mapping package entry {0} points outside the extraction directory", entry.FileName));
                    }
                }
                zip.ExtractAll(packageDir, ExtractExistingFileAction.OverwriteSilently);
            }

            Directory.SetLastWriteTimeUtc(packageDir, packageTime);
            return packageDir;
        }
    }
}
