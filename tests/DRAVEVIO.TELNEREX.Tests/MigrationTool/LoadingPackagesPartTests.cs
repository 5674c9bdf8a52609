/*
 * Tests stopping the migration wizard while its package-loading part is still starting up. The
 * context points the package registry at an empty folder and serves the plug-in path through a
 * provider whose getter sleeps. That delay lets the stop arrive before the loader has got far, and
 * the test then checks what the stop logged and what it told the tool adapter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using DRAVEVIO.TELNEREX.MigrationTool;
using DRAVEVIO.TELNEREX.MigrationTool.Properties;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.LoadingPackages;
using Xunit;

namespace DRAVEVIO.TELNEREX.Tests.MigrationTool
{
    public class LoadingPackagesPartTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly TestLogger _logger = new TestLogger();
        private readonly TestToolAdapter _adapter = new TestToolAdapter();
        private readonly WizardContext _context;
        private readonly WizardController _controller;

        /// <summary>
        /// The package registry is an empty folder; the plug-in folder is the test build's, slow
        /// to find.
        /// </summary>
        public LoadingPackagesPartTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "registry"));
            _context = new WizardContext
            {
                ApplicationPath = new SlowPluginPaths
                {
                    PluginDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins"),
                    TempDirectory = Path.Combine(_folder, "temp"),
                    MigrationPackageRegistryPath = Path.Combine(_folder, "registry"),
                    MigrationPackageCachePath = Path.Combine(_folder, "cache")
                },
                ToolAdapter = _adapter,
                Logger = _logger
            };
            // The loading part comes first, so the first ShowNextPart enters the loader; the test
            // part after it gives the wizard somewhere to go next.
            _controller = new WizardController(_context, new List<IWizardPart> { new LoadingPackagesPart(), new TestPart("select", new List<string>()) });
            // The loader's UI work is queued on this thread's dispatcher, which nothing runs here.
            typeof(WizardController).GetField("_dispatcher", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_controller, Dispatcher.CurrentDispatcher);
        }

        /// <summary>
        /// Deletes the per-test folder along with whatever was written under it.
        /// </summary>
        public void Dispose() => Directory.Delete(_folder, true);

        private class SlowPluginPaths : PathProvider, IApplicationPathProvider
        {
            /// <summary>
            /// Because this is an explicit implementation, only reads made through
            /// IApplicationPathProvider are delayed by 200 ms; the object initializer sets the
            /// inherited PluginDirectory, which this getter returns.
            /// </summary>
            string IApplicationPathProvider.PluginDirectory
            {
                get { Thread.Sleep(200); return PluginDirectory; }
            }
        }

        [Fact]
        public void AStopBeforeTheLoaderHasCreatedThePackageRegistryCancelsTheLoader()
        {
            _controller.ShowNextPart();
            // Called straight after entering the loader, while the slow plug-in path read is still
            // holding the loader back.
            _controller.StopMigration();

            // The stop has waited for the registry, cancelled the loader and then told the adapter.
            Assert.DoesNotContain(Resources.log_unexpectedErrorStoppingMigration, _logger.Messages);
            // Exactly one stop reaches the adapter, and it is passed false.
            Assert.Equal(new[] { false }, _adapter.Stops);
        }
    }
}
