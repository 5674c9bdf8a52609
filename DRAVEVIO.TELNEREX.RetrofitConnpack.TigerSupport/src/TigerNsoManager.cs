/*
 * Creates and prepares navigator structure objects for devices whose capability type is one of
 * three listed type names, exported through MEF as an INsoManager. CreateNso looks up the
 * connectivity package by type name, creates the object in the logic structure, checks the
 * installed package version and the device version, and then files the object under a subnetwork
 * in the communication structure. The other public methods get a preconfiguration dispatcher from
 * the package's type descriptor using the name CreateNso stored, so CreateNso must run first on
 * the same instance. GeneratePreConfiguration shares the progress listener and wait handle fields
 * with the two event handlers.
 */
namespace DRAVEVIO.TELNEREX.RetrofitConnpack.TigerSupport
{
    using DRAVEVIO.TELNEREX.MigrationTool.Wizard;
    using DRAVEVIO.TELNEREX.Model;
    using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
    using DRAVEVIO.TELNEREX.RetrofitConnpack.TigerSupport.Properties;
    using DRAVEVIO.PCM.ConnPackInterfaces.Services;
    using DRAVEVIO.PCM.Data.EnumTypes;
    using DRAVEVIO.PCM.PCMInterfaces;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// MEF discovers this class through the INsoManager contract, so the wizard reaches it only
    /// through that interface.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(INsoManager))]
    public class TigerNsoManager : INsoManager
    {
        /// <summary>
        /// IsSupportedPcmObjectTypeName matches these names exactly and case-sensitively.
        /// </summary>
        private readonly string[] _supportedPcmObjectTypes = new[] { "REF615", "REM615", "REU615" };

        /// <summary>
        /// Parsed with System.Version at each check, so for example an installed 4.1 (build -1) is
        /// rejected and 4.2 is accepted.
        /// </summary>
        private const string MINIMUM_SUPPORTED_VERSION = "4.1.1";

        /// <summary>
        /// Reference to connectivity package selected in CreateNso
        /// </summary>
        private string _selectedIedTypeName;

        #region INsoManager implementation

        /// <summary>
        /// Set by GeneratePreConfiguration and read by RetrofitProgressEventHandler while
        /// preconfiguration runs.
        /// </summary>
        private DRAVEVIO.TELNEREX.MigrationTool.Wizard.IProgressListener _progressListener;
        /// <summary>
        /// Created per GeneratePreConfiguration call and signalled by OnPreconfigurationComplete,
        /// which releases the waiting thread.
        /// </summary>
        private EventWaitHandle _preConfigurationWaitHandle;

        public bool IsSupportedPcmObjectTypeName(string pcmObjectTypeName)
        {
            // A null or differently cased name returns false.
            return _supportedPcmObjectTypes.Contains(pcmObjectTypeName);
        }

        public IPCMNavigatorStructureObject CreateNso(IPCMNavigatorStructureObject parentNso, Device tigerDevice)
        {
            IPCMNavigator navigator = parentNso.Kernel.Navigator;
            IPCMNavigatorStructure structure = navigator.GetStructure(DataStructureType.LogicStructure);
            // Throws InvalidCastException if the device carries any other kind of capability
            // description.
            PCMCapabilityDescription capabilityDescription = (PCMCapabilityDescription)tigerDevice.CapabilityDescription;

            // Stored before the package lookup, so it keeps the new value even when CreateNso
            // throws below.
            _selectedIedTypeName = capabilityDescription.PCMObjectTypeName;

            IPCMObjectType connectivityPackage = parentNso.Kernel.GetObjectTypeDescriptorInstance(_selectedIedTypeName);
            if (connectivityPackage == null)
            {
                // The message names the package and version the user must enable; for example,
                // type REF615 with version 5.0 gives "REF615 v5.0".
                string searchString = capabilityDescription.PCMObjectTypeName;
                if (!string.IsNullOrWhiteSpace(tigerDevice.Version))
                    searchString += " v" + tigerDevice.Version;

                throw new DRAVEVIO.TELNEREX.MigrationTool.Wizard.ConfigurationToolException(
                    string.Format(Properties.Resources.text_connpackNotAvailablePleaseEnable, searchString));
            }

            // The type name serves as both the object's name and its type.
            IPCMNavigatorStructureObject newIedNso = structure.CreateObject(parentNso, _selectedIedTypeName, _selectedIedTypeName);

            // A failed compatibility check deletes the newly created object, so the logic
            // structure keeps no unusable IED, and the bare throw keeps the original stack trace.
            try
            {
                CheckConnpackCompatibility(newIedNso, tigerDevice);
            }

            catch (System.Exception)
            {
                structure.DeleteObject(newIedNso);
                throw;
            }

            // Runs only after the checks pass, so rejected devices never reach the communication
            // structure.
            CreateCommStruct(newIedNso, navigator);

            // return created NSO
            return newIedNso;
        }

        public Dictionary<string, string> GetDependencyVersionInfo(IPCMNavigatorStructureObject nso)
        {
            // The dispatcher is disposed once the dictionary is built. With iedType REF615, the
            // key is "REF615 connectivity package version".
            using (IPreconfigurationDispatcher tigerDispatcher = GetPreConfigurationDispatcher(nso))
            {
                string iedType = tigerDispatcher.GetIedTypeName();
                string packageVersionLabel = string.Format("{0} connectivity package version", iedType);

                return new Dictionary<string, string> {
                    { packageVersionLabel, nso.Kernel.GetConnPackInfo(nso.PCMObjectType).Version.ToString() }
                };
            }
        }

        /// <summary>
        /// Check that the configured connectivity package is compatible with this tool, i.e. that the installed connectivity package
        /// is recent enough and supports the version of the current device. Throws an exception if this is not the case.
        /// </summary>
        /// <param name="nso">The new NSO to check.</param>
        /// <param name="tigerDevice">The implied device.</param>
        private void CheckConnpackCompatibility(IPCMNavigatorStructureObject nso, Device tigerDevice)
        {
            // Getting the dispatcher first means a package with no dispatcher broker fails in
            // GetPreConfigurationDispatcher before any version comparison.
            using (IPreconfigurationDispatcher tigerDispatcher = GetPreConfigurationDispatcher(nso))
            {
                List<string> supportedIedVersions = tigerDispatcher.GetSupportedIedVersions();

                System.Version installedConnpackVersion = nso.Kernel.GetConnPackInfo(nso.PCMObjectType).Version;
                
                // Compare the installed connpack version with the minimum supported version.
                if (installedConnpackVersion < new System.Version(MINIMUM_SUPPORTED_VERSION))
                {
                    var connpackName = ((PCMCapabilityDescription)tigerDevice.CapabilityDescription).PCMObjectTypeName;
                    throw new ConfigurationToolException(
                        string.Format(Properties.Resources.text_retrofittingRequiresLaterVersionThanFormat, 
                                        connpackName, installedConnpackVersion, MINIMUM_SUPPORTED_VERSION));
                }

                var deviceVersion = tigerDevice.Version;
                // Checked before parsing, because Version.Parse throws on empty input.
                if (string.IsNullOrWhiteSpace(deviceVersion))
                {
                    throw new ConfigurationToolException(string.Format(Properties.Resources.text_deviceVersionNotSpecified, tigerDevice.Name));
                }

                // Version.Parse also throws for text such as "5" or "5.0 FP1", and that exception
                // propagates to CreateNso, which deletes the new object.
                if (!IsDeviceVersionSupported(System.Version.Parse(deviceVersion), supportedIedVersions))
                {
                    throw new ConfigurationToolException(string.Format(Properties.Resources.text_newerConnpackRequired, installedConnpackVersion, deviceVersion));
                }
            }
        }

        private bool IsDeviceVersionSupported(System.Version deviceVersion, IEnumerable<string> connpackSupportedIedVersions)
        {
            // Equality is exact, so device 5.0 does not match a listed "5.0.0", because the build
            // numbers are -1 and 0. An empty list gives false, and an unparseable entry throws
            // only if it is reached before a match.
            return connpackSupportedIedVersions.Any(supportedVersion => deviceVersion == System.Version.Parse(supportedVersion));
        }


        /// <summary>
        /// Creates the communication structure.
        ///
        /// Communication Structure shall look like this:
        ///   | PCMComputer Node
        ///     | IEC61850 OPC Server
        ///       | IEC61850 Subnetwork
        ///         | IED
        /// </summary>
        /// <param name="newIedNso">The new IED nso..</param>
        /// <param name="navigator">The navigator.</param>
        private void CreateCommStruct(IPCMNavigatorStructureObject newIedNso, IPCMNavigator navigator)
        {
            // At each level the existing child is reused and a new one is created only when none
            // exists, so repeated calls build the chain once.
            IPCMNavigatorStructure commStructure = navigator.GetStructure(DataStructureType.CommunicationStructure);
            IPCMNavigatorStructureObject rootNso = commStructure.GetRoot();

            // PCMComputer.Node
            IPCMNavigatorStructureObject pcmComputerNodeNso;
            // Takes the first child whatever its type.
            if (rootNso.GetAllNodesOnObject() != null && rootNso.GetAllNodesOnObject().Length > 0)
                pcmComputerNodeNso = rootNso.GetAllNodesOnObject()[0];
            else
                pcmComputerNodeNso = commStructure.CreateObject(rootNso, "PCM Computer Node");

            // IEC61850 OPC Server
            IPCMNavigatorStructureObject iec61850OpcSvrNso;
            // Also takes the first child of the computer node without checking its type.
            if (pcmComputerNodeNso.GetAllNodesOnObject() != null && pcmComputerNodeNso.GetAllNodesOnObject().Length > 0)
                iec61850OpcSvrNso = pcmComputerNodeNso.GetAllNodesOnObject()[0];
            else
                iec61850OpcSvrNso = commStructure.CreateObject(pcmComputerNodeNso, "IEC61850 OPC Server");

            // IEC61850 Subnetwork
            IPCMNavigatorStructureObject iec61850SubNetNso = null;
            if (iec61850OpcSvrNso.GetAllNodesOnObject() != null && iec61850OpcSvrNso.GetAllNodesOnObject().Length > 0)
            {
                // Unlike the levels above, the subnetwork is chosen by its structure object type,
                // and the search stops at the first match.
                foreach (IPCMNavigatorStructureObject nso in iec61850OpcSvrNso.GetAllNodesOnObject())
                    if (nso.Dso.DataStructureObjectType == DataStructureObjectType.Iec61850SubNetwork)
                    {
                        iec61850SubNetNso = nso;
                        break;
                    }
            }
            if (iec61850SubNetNso == null)
                iec61850SubNetNso = commStructure.CreateObject(iec61850OpcSvrNso, "IEC61850 Subnetwork");

            // Move new IED nso to comm subnet structure
            commStructure.InsertObject(newIedNso, iec61850SubNetNso);
        }

        public bool IsValidOrderCode(IPCMNavigatorStructureObject nso, string ordercode)
        {
            using (var dispatcher = GetPreConfigurationDispatcher(nso))
            {
                // The dispatcher is disposed after the check whatever the result.
                return dispatcher.CheckOrderInformation(nso, ordercode);
            }
        }

        /// <summary>
        /// Blocks the calling thread until the connectivity package reports completion.
        /// </summary>
        public void GeneratePreConfiguration(IPCMNavigatorStructureObject nso, string ordercode, IProgressListener progressListener)
        {
            // Save caption before executing the connpack, the connpack may change the caption which is undesired
            // when retrofitting since the caption is already been migrated from the device in retrofitting.
            string caption = nso.Caption;

            // Kept in a field so the progress event handler can forward updates.
            _progressListener = progressListener;

            progressListener.UpdateProgress(1, Properties.Resources.progressMsg_initStandardConfig);

            using (var dispatcher = GetPreConfigurationDispatcher(nso))
            {
                // A plain SynchronizationContext posts to the thread pool, so any component that
                // captures the current context raises its callbacks off this thread, which is
                // about to block in WaitOne.
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                // Both handlers are attached before StartPreconfiguration so that no progress or
                // completion event is missed.
                dispatcher.ProgressChanged += this.RetrofitProgressEventHandler;
                dispatcher.PreconfigurationCompleted += (sender, args) => OnPreconfigurationComplete(sender, args);
                // Created before starting, so a completion raised during StartPreconfiguration
                // still sets it. Auto-reset releases the single waiter once.
                _preConfigurationWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
                dispatcher.StartPreconfiguration(nso, ordercode);

                // Waits with no timeout, so a package that never raises PreconfigurationCompleted
                // leaves this call blocked.
                _preConfigurationWaitHandle.WaitOne();
                _preConfigurationWaitHandle.Dispose();
            }

            // Finally add some final progress here to make progress bar move for visual feedback.
            progressListener.UpdateProgress(99, Properties.Resources.text_finishing);

            // Restore the saved caption.
            nso.Caption = caption;
        }

        /// <summary>
        /// The result arguments are not inspected, so success and failure both just release the
        /// waiting thread.
        /// </summary>
        private void OnPreconfigurationComplete(object sender, PreconfigurationResultEventArg e)
        {
            // Pre configuration is ready, continue normal flow
            _preConfigurationWaitHandle.Set();
        }

        private void RetrofitProgressEventHandler(object sender, ProgressChangedEventArgs e)
        {
            // Scales the package's percentage for the outer progress bar; for example, a report of
            // 20 becomes 50.
            const double PROGRESS_FACTOR = 2.5;

            // Guards against events arriving when no listener has been stored.
            if (_progressListener != null)
            {
                double progress = e.ProgressPercentage * PROGRESS_FACTOR;
                _progressListener.UpdateProgress(progress, Properties.Resources.progressMsg_initStandardConfig);
            }
        }

        /// <summary>
        /// Gets the connectivity package IED NSO's preconfig dispatcher.
        /// </summary>
        /// <param name="nso">The connectivity pack NSO.</param>
        /// <returns>The preconfiguration dispatcher.</returns>
        private IPreconfigurationDispatcher GetPreConfigurationDispatcher(IPCMNavigatorStructureObject nso)
        {
            // Looks up the type stored by CreateNso rather than the one on the passed object.
            IPCMObjectType desc = nso.Kernel.GetObjectTypeDescriptorInstance(_selectedIedTypeName);
            var dispatcherBroker = desc as IPreconfigurationDispatcherBroker;

            // Read up front only to build the error message if no broker is available.
            string connpackVersion = TryGetConnpackVersion(nso);

            if (dispatcherBroker == null)
            {
                // Connpack is too old, no preconfiguration dispatcher is available
                if (string.IsNullOrEmpty(connpackVersion))
                {
                    throw new ConfigurationToolException(
                        string.Format(Properties.Resources.text_retrofittingRequiresMinimumVersionFormat, 
                                        _selectedIedTypeName, MINIMUM_SUPPORTED_VERSION));
                }
                
                throw new ConfigurationToolException(
                    string.Format(Properties.Resources.text_retrofittingRequiresLaterVersionThanFormat, 
                                    _selectedIedTypeName, connpackVersion, MINIMUM_SUPPORTED_VERSION));
            }
            
            return dispatcherBroker.GetPreconfigurationDispatcher(nso);
        }

        /// <summary>
        /// Any exception from the lookup becomes an empty string, which
        /// GetPreConfigurationDispatcher treats as an unknown version.
        /// </summary>
        private string TryGetConnpackVersion(IPCMNavigatorStructureObject nso)
        {
            try
            {
                return nso.Kernel.GetConnPackInfo(nso.PCMObjectType).Version.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public Guid GetReplacementId(IPCMNavigatorStructureObject newIedNso, Guid oldGuid, string orderCode)
        {
            using (var dispatcher = GetPreConfigurationDispatcher(newIedNso))
            {
                // The replacement mapping is an optional second interface. A dispatcher without it
                // leaves the old id unchanged.
                var v2Dispatcher = dispatcher as IPreconfigurationDispatcher_v2;
                if (v2Dispatcher == null)
                {
                    return oldGuid;
                }
                
                return v2Dispatcher.GetReplacementId(newIedNso, oldGuid, orderCode);
            }
        }

        #endregion
    }
}
