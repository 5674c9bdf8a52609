using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Model;
using Cydevik.IceGraph.Core.DataModel;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.SelectMappingPackage
{
    /// <summary>
    /// Selection of mapping packages
    /// </summary>
    public class SelectMappingPackagePart : SingleStepWizardPartBase
    {
        /// <summary>
        /// This limits the "show uncertified packages" prompt to at most once per part instance,
        /// whatever the user answers.
        /// </summary>
        private bool _hasNotifiedAboutCertifiedPackages;
        private SelectMappingPackageControl _selectMappingPackageControl;
        private IEnumerable<ConfigurationMapping> _existingMappingPackages;
        private IEnumerable<string> _targetDeviceNames;
        private string _selectedSourceDevice;
        private string _selectedTargetDevice;
        private ConfigurationMapping _selectedMappingPackage;
        private List<ConfigurationMapping> _availableMappingPackages;
        private bool _showOnlyLatestVersion;
        private bool _showOnlyCertifiedAndValidPackages;

        /// <summary>
        /// Constructor 
        /// </summary>
        public SelectMappingPackagePart()
        {
            // Setting the two flags below runs FilterMappingPackages. It only empties the list here
            // because no target device is selected yet.
            ExistingMappingPackages = new List<ConfigurationMapping>();
            ShowOnlyCertifiedAndValidPackages = true;
            ShowOnlyLatestVersion = true;
        }

        #region Implementation of IWizardPart

        /// <summary>
        /// Gets if this <see cref="IWizardPart"/> is the first step part
        /// </summary>
        public override bool IsFirstStep
        {
            get { return true; }
        }

        /// <summary>
        /// Occurs when next button is clicked, writes selected package to <see cref="WizardContext"/> and informs the tool
        /// wrapper.
        /// </summary>
        public override void OnNextClick()
        {
            // The package is stored before the adapter call, so it stays in the context even when
            // the adapter throws and the wizard does not advance.
            WizardContext.ConfigurationMapping = SelectedMappingPackage;

            // notify the configuration tool adapter
            try
            {
                WizardContext.ToolAdapter.OnMappingPackageSelected(SelectedMappingPackage);
            }
            catch (Exception e)
            {
                // show the error dialog
                var caption = Properties.Resources.dlg_captionGeneratingPcmStructures;
                string message;
                // Only ConfigurationToolException text is shown to the user. Any other exception
                // gets a generic message, and its details go only to the log.
                if (e is ConfigurationToolException)
                {
                    message = Properties.Resources.message_errorWhilePreparingMigration + "\n" + e.Message;
                }
                else
                {
                    message = Properties.Resources.message_unexpectedErrorWhilePreparingMigration;
                }

                System.Windows.Forms.MessageBox.Show(message, caption,
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Hand);
                Logger.Log(LogLevel.Error, message, e);
                // On failure the wizard stays on this step.
                return;
            }
            // Next is enabled only while a package is selected, so SelectedMappingPackage is
            // expected to be non-null here.
            Logger.Log(LogLevel.Debug, string.Format("Migration package {0} selected", SelectedMappingPackage.Mapping.UiName));
            base.OnNextClick();
        }

        /// <summary>
        /// Calls <see cref="WizardPartBase.OnEnteredAsNext"/>, disables the previous button and takes the existing mapping packages from the <see cref="WizardContext"/>
        /// </summary>
        public override void OnEnteredAsNext()
        {
            
            WizardController.CurrentStep = this;
            base.OnEnteredAsNext();
            // This is the first step, so there is nothing to go back to.
            CanClickPrevious = false;
            // Assigning a different collection refreshes the source device list through the
            // setter. Re-assigning the same instance raises nothing.
            ExistingMappingPackages = WizardContext.ExistingMigrationPackages;
            

            
        }

        /// <summary>
        /// Gets <see cref="SelectMappingPackageControl"/> for <see cref="WizardController"/>
        /// </summary>
        public override Control StepControl
        {
            get
            {
                // The control is created once and then reused, so its state survives when the user
                // navigates away and back.
                return _selectMappingPackageControl ?? (_selectMappingPackageControl = new SelectMappingPackageControl { DataContext = this });
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets all mapping packages that can be chosen from
        /// </summary>
        public IEnumerable<ConfigurationMapping> ExistingMappingPackages
        {
            get { return _existingMappingPackages; }
            set
            {
                // This is a reference comparison. A collection changed in place under the same
                // reference raises no notifications.
                if (_existingMappingPackages == value)
                    return;

                _existingMappingPackages = value;
                this.RaisePropertyChanged(() => ExistingMappingPackages);
                // SourceDeviceNames is derived from this collection, so it has to be announced as
                // well.
                this.RaisePropertyChanged(() => SourceDeviceNames);
            }
        }

        /// <summary>
        /// Gets the distinct names of the old devices of the existing mapping packages
        /// </summary>
        public IEnumerable<string> SourceDeviceNames
        {
            get
            {
                if (IsInDesignMode)
                {
                    // This is sample data shown only by the designer.
                    return new List<string> { "old device 1", "old device 2" };
                }
                // This is a deferred query that is re-evaluated on each enumeration. A package
                // with no OldDevice makes it throw.
                return ExistingMappingPackages.Select(x => x.OldDevice.Name).Distinct();
            }
        }

        /// <summary>
        /// Gets or sets the names of the new devices available for the selected old device
        /// </summary>
        public IEnumerable<string> TargetDeviceNames
        {
            get
            {
                if (IsInDesignMode)
                {
                    return new List<string> { "new device 1", "new device 2" };
                }
                return _targetDeviceNames;
            }
            set
            {
                if (_targetDeviceNames == value)
                    return;

                _targetDeviceNames = value;
                this.RaisePropertyChanged(() => TargetDeviceNames);
            }
        }

        private IEnumerable<string> FindTargetDeviceNamesByOldDeviceName(string oldDeviceName)
        {
            return ExistingMappingPackages
                .Where(mp => mp.OldDevice.Name == oldDeviceName)
                .Select(mp => mp.NewDevice.Name)
                .Distinct();
        }

        /// <summary>
        /// Gets or sets the selected old device, updates the target devices
        /// </summary>
        public string SelectedSourceDevice
        {
            get { return _selectedSourceDevice; }
            set
            {
                if (_selectedSourceDevice == value)
                    return;

                _selectedSourceDevice = value;
                this.RaisePropertyChanged(() => SelectedSourceDevice);

                if (string.IsNullOrEmpty(SelectedSourceDevice))
                {
                    TargetDeviceNames = null;
                    return;
                }

                TargetDeviceNames = FindTargetDeviceNamesByOldDeviceName(SelectedSourceDevice);
                // A target is selected automatically only when exactly one exists. For example,
                // two packages from device A to device B give one distinct name, which gets
                // selected. With any other count the target is null and the filter empties the list.
                SelectedTargetDevice = TargetDeviceNames.Count() == 1 ? TargetDeviceNames.FirstOrDefault() : null;
            }
        }

        /// <summary>
        /// Gets or sets the selected new device, filters the mapping packages
        /// </summary>
        public string SelectedTargetDevice
        {
            get { return _selectedTargetDevice; }
            set
            {
                // There is no equality check here, so setting the same target name still re-runs
                // the filter. This is how a new source device refreshes the list when its
                // auto-selected target has the same name as before.
                _selectedTargetDevice = value;
                this.RaisePropertyChanged(() => SelectedTargetDevice);
                FilterMappingPackages();
            }
        }

        /// <summary>
        /// Gets or sets the selected mapping package
        /// </summary>
        public ConfigurationMapping SelectedMappingPackage
        {
            get { return _selectedMappingPackage; }
            set
            {
                if (_selectedMappingPackage == value)
                    return;

                _selectedMappingPackage = value;
                // Next follows the selection: it is enabled only while a package is selected.
                CanClickNext = _selectedMappingPackage != null;
                this.RaisePropertyChanged(() => SelectedMappingPackage);
            }
        }

        /// <summary>
        /// Gets or sets the mapping packages shown after filtering
        /// </summary>
        public List<ConfigurationMapping> AvailableMappingPackages
        {
            get
            {
                if (IsInDesignMode)
                {
                    return CreateConfigurationMappingDesignList();
                }
                return _availableMappingPackages;
            }
            set
            {
                if (_availableMappingPackages == value)
                    return;

                _availableMappingPackages = value;
                this.RaisePropertyChanged(() => AvailableMappingPackages);
                // The first entry after sorting becomes the selection. An empty list selects null
                // and disables Next. The value must not be null, or FirstOrDefault throws.
                SelectedMappingPackage = _availableMappingPackages.FirstOrDefault();
            }
        }

        /// <summary>
        /// Filters the existing mapping packages by the selected devices, certification and version
        /// </summary>
        public void FilterMappingPackages()
        {
            // Without a target device no package matches, so the previous pair's list and
            // selection are cleared.
            if (string.IsNullOrEmpty(SelectedTargetDevice))
            {
                AvailableMappingPackages = new List<ConfigurationMapping>();
                return;
            }

            // Both the old and the new device name must match.
            var packages = ExistingMappingPackages.Where(x => x.OldDevice.Name == SelectedSourceDevice && x.NewDevice.Name == SelectedTargetDevice);

            if (ShowOnlyCertifiedAndValidPackages)
            {
                // A package must be signed and its signature must also be valid.
                packages = packages.Where(x => x.CertificationInfo.IsSigned && x.CertificationInfo.IsSignatureValid);

                // The prompt appears only when the certificate filter leaves nothing, and only
                // once per instance.
                if (!packages.Any() && !_hasNotifiedAboutCertifiedPackages)
                {
                    var result = System.Windows.Forms.MessageBox.Show(Properties.Resources.text_showUncertifiedPackages,
                                                                      Properties.Resources.dlg_captionReadingPackages,
                                                                      System.Windows.Forms.MessageBoxButtons.YesNo,
                                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
                    // The flag is set before the answer is acted on, so the prompt never repeats,
                    // whether the user answers Yes or No.
                    _hasNotifiedAboutCertifiedPackages = true;
                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        // The flag setter re-runs this method with the filter off, so returning
                        // here avoids filtering twice.
                        ShowOnlyCertifiedAndValidPackages = false;
                        return;
                    }
                }
            }

            if (ShowOnlyLatestVersion)
            {
                // Versions are compared numerically, so "1.10.11" beats "1.0.1". Version text that
                // Version.Parse cannot read throws. On an empty sequence Max gives null, but the
                // Where predicate is then never invoked, so the result is simply empty.
                var maxVer = packages.Max(x => Version.Parse(x.CurrentPackageVersion));
                packages = packages.Where(x => x.CurrentPackageVersion == maxVer.ToString());
            }

            // Assigning the list also selects its first entry, through the
            // AvailableMappingPackages setter.
            AvailableMappingPackages = packages.OrderBy(x => x.Mapping.UiName)
                                               .ThenByDescending(x => Version.Parse(x.CurrentPackageVersion))
                                               .ToList();
        }

        /// <summary>
        /// Gets or sets if only the latest package version is shown
        /// </summary>
        public bool ShowOnlyLatestVersion
        {
            get { return _showOnlyLatestVersion; }
            set
            {
                if (_showOnlyLatestVersion == value)
                    return;

                _showOnlyLatestVersion = value;
                this.RaisePropertyChanged(() => ShowOnlyLatestVersion);
                // Toggling the flag re-filters immediately.
                FilterMappingPackages();
            }
        }

        /// <summary>
        /// Gets or sets if only signed packages with a valid signature are shown
        /// </summary>
        public bool ShowOnlyCertifiedAndValidPackages
        {
            get { return _showOnlyCertifiedAndValidPackages; }
            set
            {
                if (_showOnlyCertifiedAndValidPackages == value)
                    return;

                _showOnlyCertifiedAndValidPackages = value;
                this.RaisePropertyChanged(() => ShowOnlyCertifiedAndValidPackages);
                // Toggling the flag re-filters immediately, and may show the one-time prompt.
                FilterMappingPackages();
            }
        }

        #region DESIGNTIME

        /// <summary>
        /// Create mapping packages for UI display in Blend, only run in designmode
        /// </summary>
        /// <returns></returns>
        private static List<ConfigurationMapping> CreateConfigurationMappingDesignList()
        {
            // These sample packages cover a valid signature, an invalid one and one with empty
            // certification info.
            var packages = new List<ConfigurationMapping>();

            var configurationMappingA = new ConfigurationMapping()
            {
                CertificationInfo = new CertificationInfo()
                {
                    Author = "Example Author",
                    AdditionalText = "for project x",
                    IsSigned = true,
                    IsSignatureValid = true
                }
            };

            var configurationMappingB = new ConfigurationMapping()
            {
                CertificationInfo = new CertificationInfo()
                {
                    Author = "Example Author",
                    AdditionalText = "for project y",
                    IsSigned = true,
                    IsSignatureValid = false
                }
            };

            var configurationMappingC = new ConfigurationMapping()
            {
                CertificationInfo = new CertificationInfo()
                {                   
                }
            };


            configurationMappingA.Mapping.UiName = "mapping package 1.mpkg";

            configurationMappingA.CurrentPackageVersion = "1.0.1";
            configurationMappingA.OrderCodeTargetPattern = "HB**************1E";


            configurationMappingB.Mapping.UiName = "mapping package 2.mpkg";
   
            configurationMappingB.CurrentPackageVersion = "1.10.11";


            configurationMappingC.Mapping.UiName = "mapping package 3.mpkg";
      
            configurationMappingC.CurrentPackageVersion = "1.0.0";

            packages.Add(configurationMappingA);
            packages.Add(configurationMappingB);
            packages.Add(configurationMappingC);

            return packages;
        }

        #endregion
    }
}
