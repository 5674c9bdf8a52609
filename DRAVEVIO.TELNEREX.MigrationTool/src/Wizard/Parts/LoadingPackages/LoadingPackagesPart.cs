/*
 * Loads the installed mapping packages on a background thread when the part is entered, then
 * verifies each package's signature against public keys embedded in the assembly and moves to the
 * next part. Progress from the loader is marshalled to the UI thread into two bound properties.
 * While loading runs, a wizard-stop handler cancels the package registry and blocks on an
 * auto-reset handle that the loader sets in its finally block. So the handle must exist, and the
 * handler must be subscribed, before the thread starts. Loading failures are shown in a message
 * box, logged, and end the migration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Forms;
using DRAVEVIO.TELNEREX.Commons;
using DRAVEVIO.TELNEREX.Commons.Configurability.Capability;
using DRAVEVIO.TELNEREX.Commons.DeviceRegistry;
using DRAVEVIO.TELNEREX.Commons.Forms;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Commons.Mapping;
using DRAVEVIO.TELNEREX.Commons.Mapping.TypeRegistry;
using DRAVEVIO.TELNEREX.Commons.Testing;
using DRAVEVIO.TELNEREX.MigrationTool.MappingPackageRegistry;
using DRAVEVIO.TELNEREX.MigrationTool.Properties;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Testing;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.LoadingPackages
{
    public class LoadingPackagesPart : SingleStepWizardPartBase
    {
        /// <summary>
        /// Reads the embedded keys and checks each loaded package against them.
        /// </summary>
        private readonly IMappingPackageCertifier _mappingPackageCertifier;
        private Thread _loadThread;
        private EventWaitHandle _cancelCompleteHandle;
        private LoadingPackagesControl _loadingPackagesControl;
        private string _progressStatusText;
        private int _packagesLoadedProgress;
        /// <summary>
        /// Written by the loader thread inside LoadPackages and read by the stop handler on another
        /// thread; it stays null until the loader builds it.
        /// </summary>
        private FileSystemMappingPackageRegistry _mappingPackageRegistry;

        public LoadingPackagesPart()
        {
            _mappingPackageCertifier = new MappingPackageCertifier();
        }

        public override bool IsIncludedInStepCount
        {
            get { return false; }
        }

        public override void OnEnteredAsNext()
        {
            base.OnEnteredAsNext();

            
            // Next stays off for good here; the part advances itself through ShowNextPart once
            // loading and verification finish.
            CanClickNext = false;

            // The registry calls this from the loader thread, and each update is posted to the UI
            // thread so the property change notifications are raised there.
            Action<int, string> updateProgressCallback = (currentProgress, statusText) =>
                                                   WizardController.InvokeInUIThread(() =>
                                                   {
                                                       PackagesLoadedProgress = currentProgress;
                                                       ProgressStatusText = statusText;
                                                   });


            _loadThread = new Thread(() =>
            {
                try
                {
                    LoadPackages(updateProgressCallback);

                    // Removed before the next part is shown, so stopping the wizard from a later
                    // part does not run this handler.
                    WizardController.OnWizardStopping -= WizardController_OnWizardStopping;

                    // A cancelled load stores no packages, so verification and the move to the
                    // next part are skipped.
                    if(!_mappingPackageRegistry.IsCancelled)
                         WizardController.InvokeInUIThread(AfterPackagesLoaded);
                }
                catch (Exception e)
                {
                    // The loader has ended, so the stop below no longer has to cancel it.
                    WizardController.OnWizardStopping -= WizardController_OnWizardStopping;
                    WizardController.InvokeInUIThread(() =>
                    {
                        var caption = Resources.dlg_captionLoadingPackages;

                        string message;

                        // An empty registry gets the detail text rather than the exception's own
                        // message, a compatibility failure shows its message as it is, and
                        // anything else gets a generic text. In each case the exception itself
                        // goes to the log.
                        if (e is PackageNotInstalledException)
                        {
                            message = Resources.message_errorNoPackagesFoundDetail;
                        } else if (e is CompatibilityException)
                        {
                            message = e.Message;
                        }
                        else
                        {
                            message = Resources.message_errorWhenLoadingMappingPackages;
                        }

                        MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Logger.Log(LogLevel.Error, message, e);
                        WizardController.StopMigration();
                    });
                }
                finally
                {
                    // Releases the stop handler waiting in WizardController_OnWizardStopping,
                    // however the loader has ended.
                    _cancelCompleteHandle.Set();
                }
            });

            _loadThread.IsBackground = true;
            _loadThread.SetApartmentState(ApartmentState.STA);

            // The handle exists before the loader starts, so a stop as the loader ends finds it set.
            _cancelCompleteHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
            // Subscribed before Start, so a stop at any moment of the load reaches the handler.
            WizardController.OnWizardStopping += WizardController_OnWizardStopping;
            _loadThread.Start();
        }

        /// <summary>
        /// Runs while the wizard stops; it blocks until the loader reaches its cancel point and
        /// ends, which sets the handle.
        /// </summary>
        private void WizardController_OnWizardStopping(bool success)
        {
            // If the loader has already ended, there is nothing to cancel and the handle is not
            // waited on.
            if (_loadThread != null && _loadThread.IsAlive)
            {
                ProgressStatusText = Resources.text_cancelling;
                // A stop before the loader has created the registry waits until it has, so the
                // loading is cancelled all the same.
                SpinWait.SpinUntil(() => _mappingPackageRegistry != null || !_loadThread.IsAlive);
                if (_mappingPackageRegistry != null)
                {
                    _mappingPackageRegistry.CancelMigrationPackageCaching();
                }
                // The handle is auto-reset: this returns once the loader's finally block has set
                // it, even if that happened during the spin, and the wait clears it again.
                _cancelCompleteHandle.WaitOne();
            }
        }

        public override System.Windows.Controls.Control StepControl
        {
            // Built on first read and reused afterwards.
            get { return _loadingPackagesControl ?? (_loadingPackagesControl = new LoadingPackagesControl() { DataContext = this }); }
        }

        public string ProgressStatusText
        {
            get { return _progressStatusText; }
            set
            {
                // Equal values are ignored, so repeated progress reports raise no notification.
                if (_progressStatusText == value) return;

                _progressStatusText = value;
                RaisePropertyChanged(() => ProgressStatusText);
            }
        }

        public int PackagesLoadedProgress
        {
            get { return _packagesLoadedProgress; }
            set
            {
                if (_packagesLoadedProgress == value) return;

                _packagesLoadedProgress = value;
                RaisePropertyChanged(() => PackagesLoadedProgress);
            }
        }

        /// <summary>
        /// Builds the chain the registry needs: a type registry combining static types with those
        /// found in the plugin directory, an XML mapping serializer over it, and a file-system
        /// package manager that uses that serializer for devices, forms and mappings. It then asks
        /// the registry for the packages, passing the progress callback through.
        /// </summary>
        private void LoadPackages(Action<int, string> updateProgressCallback)
        {


            var applicationPath = WizardContext.ApplicationPath;


            var mappingObjectTypeRegistry =  new MasterMappingObjectTypeRegistry();
            mappingObjectTypeRegistry.AddRegistry(new StaticMappingObjectTypeRegistry());
            mappingObjectTypeRegistry.AddRegistry(new PluginMappingObjectTypeRegistry(applicationPath.PluginDirectory, Logger));

            var xmlMappingSerializer = new XmlMappingSerializer(new XmlMappingObjectSerializer(mappingObjectTypeRegistry, Logger), parent => new DRAVEVIO.TELNEREX.Model.Mapping.Impl.Mapping(parent), Logger);

            // The default device image is taken from a Resources folder next to this assembly's
            // file.
            var migrationPackageManager = new FileSystemMappingPackageManager(
                                                                              new DefaultDeviceRegistryFactory(
                                                                                  imageUri: new Uri(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(GetType().Assembly.Location), "Resources", "DefaultDevice.png")),
                                                                                  capabilityFileReader:
                                                                                      new CapabilityFileReader(
                                                                                      new PluginCapabilitySerializerManager(applicationPath.PluginDirectory, Logger)),
                                                                                      logger: Logger
                                                                                  ),
                                                                              new DefaultFormRegistryFactory(Logger,
                                                                                                             xmlMappingSerializer),
                                                                              xmlMappingSerializer,
                                                                              (ITestSerializer)null,
                                                                              applicationPath.TempDirectory,
                                                                              Logger );

            // From this assignment on, the stop handler's spin ends and it can cancel caching on
            // this registry.
            _mappingPackageRegistry = new FileSystemMappingPackageRegistry(
                applicationPath.MigrationPackageRegistryPath, 
                applicationPath.MigrationPackageCachePath, 
                migrationPackageManager,
                Logger);

            var packages = _mappingPackageRegistry.GetMappingPackages(updateProgressCallback);

            // When cancelled, no packages are stored; the waiting stop handler is released as the
            // loader ends.
            if (_mappingPackageRegistry.IsCancelled)
            {
                return;
            }

            // Zero packages counts as a failure: the thrown message reaches the log, while the
            // catch above shows the no-packages-found detail text instead.
            if (!packages.Any())
                throw new PackageNotInstalledException(Resources.message_errorNoPackagesInstalledOrToInstall);
            
            // Stored only when the load was not cancelled and found at least one package;
            // ReadMappingPackageSignatures reads this list.
            WizardContext.ExistingMigrationPackages = packages;
        }


        /// <summary>
        /// Runs on the UI thread, and every package gets its certification info before the next
        /// part is shown.
        /// </summary>
        private void AfterPackagesLoaded()
        {
            ReadMappingPackageSignatures();
            WizardController.ShowNextPart();
        }

        private void ReadMappingPackageSignatures()
        {
            var keys = GetPublicKeys();
            var packages = WizardContext.ExistingMigrationPackages;

            foreach (var package in packages)
            {
                // Each package is checked by the local file path of its base URI against all
                // embedded keys, and the result is kept on the package.
                var certInfo = _mappingPackageCertifier.VerifyPackage(package.BaseUri.LocalPath, keys);
                package.CertificationInfo = certInfo;
            }
        }

        private List<RSAParameters> GetPublicKeys()
        {
            Assembly assy = Assembly.GetExecutingAssembly();
            // Every manifest resource whose name ends in .cer counts as a certificate. Resources
            // that yield no stream are dropped, and each remaining one is read into an RSA key.
            var certContainers = assy.GetManifestResourceNames().Where(x => x.EndsWith(".cer"));
            var certStreams = certContainers.Select(assy.GetManifestResourceStream).ToList();
            var keys = certStreams.Where(stream => stream != null).Select(stream => _mappingPackageCertifier.ReadKeyInformation(stream)).ToList();
            return keys;
        }
    }
}
