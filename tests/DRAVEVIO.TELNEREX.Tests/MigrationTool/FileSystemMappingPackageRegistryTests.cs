/*
 * Tests a registry that finds zipped mapping packages in a registry folder, extracts each one into
 * a cache folder and opens the extracted folder through a package manager, reporting progress to a
 * callback. xUnit builds a new instance for each test, so every test gets its own temporary root,
 * which Dispose removes. The stub package manager reads only the extracted version file, which
 * lets the tests tell a fresh extraction apart from a cached one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAVEVIO.TELNEREX.Commons.Mapping;
using DRAVEVIO.TELNEREX.MigrationTool;
using DRAVEVIO.TELNEREX.MigrationTool.MappingPackageRegistry;
using DRAVEVIO.TELNEREX.Model;
using Ionic.Zip;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.MigrationTool
{
    public class FileSystemMappingPackageRegistryTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string _registryPath;
        private readonly string _cachePath;
        private readonly FileSystemMappingPackageRegistry _registry;

        public FileSystemMappingPackageRegistryTests()
        {
            _registryPath = Path.Combine(_root, "registry");
            _cachePath = Path.Combine(_root, "cache");
            Directory.CreateDirectory(_registryPath);
            // Only the registry folder is created here; the cache folder and the folders under it
            // are left for the registry to create.
            _registry = new FileSystemMappingPackageRegistry(_registryPath, _cachePath, new PackageManager(), new TestLogger());
        }

        public void Dispose() => Directory.Delete(_root, true);

        /// <summary>
        /// Opens an extracted package folder: its "version" file holds the tool version it needs.
        /// </summary>
        private class PackageManager : IMappingPackageManager
        {
            public ConfigurationMapping Open(string packageDir) => new ConfigurationMapping
            {
                BaseUri = new Uri(packageDir),
                MigrationToolMinVersion = File.ReadAllText(Path.Combine(packageDir, "version"))
            };

            /// <summary>
            /// The URI overloads throw, so a test fails if the registry opens or saves a package by
            /// URI.
            /// </summary>
            public ConfigurationMapping Open(Uri packageUri) => throw new NotSupportedException();
            public void Save(ConfigurationMapping configurationMapping, Uri packageUri) => throw new NotSupportedException();
        }

        private string AddPackage(string name, string minToolVersion)
        {
            // The archive name without its extension becomes the cache folder name, so a.mpkg is
            // extracted to cache/a.
            var path = Path.Combine(_registryPath, name + ".mpkg");
            using (var zip = new ZipFile())
            {
                zip.AddEntry("version", minToolVersion);
                zip.AddEntry("forms/form.html", "<p/>");
                zip.Save(path);
            }
            return path;
        }

        [Fact]
        public void PackagesAreExtractedIntoTheCacheOpenedAndReusedUntilTheFileChanges()
        {
            var packagePath = AddPackage("a", "1.0");
            var progress = new List<int>();

            var package = _registry.GetMappingPackages((p, text) => progress.Add(p)).Single();

            var versionFile = Path.Combine(_cachePath, "a", "version");
            Assert.Equal(Path.Combine(_cachePath, "a"), package.BaseUri.LocalPath);
            Assert.Equal(packagePath, package.MappingPackageUri.LocalPath);
            Assert.True(File.Exists(Path.Combine(_cachePath, "a", "forms", "form.html")));
            // Progress starts at 0 and ends at 100.
            Assert.Equal(0, progress.First());
            Assert.Equal(100, progress.Last());

            // Editing the cached copy shows whether the next call extracts again: reading 0.5 back
            // means the cache was reused.
            File.WriteAllText(versionFile, "0.5");
            Assert.Equal("0.5", _registry.GetMappingPackages((p, text) => { }).Single().MigrationToolMinVersion);

            // A newer write time on the archive makes the registry extract it again, which
            // restores 1.0 from the archive.
            File.SetLastWriteTimeUtc(packagePath, DateTime.UtcNow.AddMinutes(1));
            Assert.Equal("1.0", _registry.GetMappingPackages((p, text) => { }).Single().MigrationToolMinVersion);
        }

        [Fact]
        public void CancellingStopsBeforeTheNextPackage()
        {
            AddPackage("a", "");
            AddPackage("b", "");

            // The callback cancels on the first progress report, so only one of the two packages
            // is returned.
            var packages = _registry.GetMappingPackages((p, text) => _registry.CancelMigrationPackageCaching());

            Assert.True(_registry.IsCancelled);
            Assert.Single(packages);
        }

        [Fact]
        public void APackageNeedingANewerToolOrAMissingRegistryIsRefused()
        {
            // The package demands tool version 99.0, which the running tool is expected not to
            // reach, so the package is refused as incompatible.
            AddPackage("a", "99.0");
            Assert.Throws<CompatibilityException>(() => _registry.GetMappingPackages((p, text) => { }));

            // The root folder survives this delete, so Dispose can still remove it.
            Directory.Delete(_registryPath, true);
            Assert.Throws<PackageNotInstalledException>(() => _registry.GetMappingPackages((p, text) => { }));
        }
    }
}
