/*
 * Exposes a WizardController's state to a WPF view as bindable properties and commands. It listens
 * for the controller's CurrentStep change, raises change notifications for the header, button and
 * step-number properties, and moves its own subscription to the new step so that a replaced
 * StepControl still reaches the view. Properties hold no copies and read the controller and its
 * WizardContext on every get. Next and Previous commands forward to the current part, and their
 * enabled state comes from the controller's CanClick flags. A documentation menu is built from
 * language subfolders on disk, and Close asks the controller to stop the migration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ComponentModel;
using DRAVEVIO.TELNEREX.MigrationTool.Properties;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.ConfirmMigration;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Steps;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Diagnostics;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.UI
{
    public class WizardControlViewModel : ObservableObject
    {
        /// <summary>
        /// The source of all shown state; every getter reads through it.
        /// </summary>
        private readonly WizardController _wizardController;
        /// <summary>
        /// The step whose PropertyChanged is hooked, kept so the handler can be detached when the
        /// controller moves to another step.
        /// </summary>
        private IWizardStep _subscribedStep;

        public WizardControlViewModel(WizardController controller)
        {
            this._wizardController = controller;
            // Created once and never replaced, because the setter is private.
            FooterControl = new FooterControl();
            controller.PropertyChanged += Controller_PropertyChanged;
        }

        private void Controller_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a CurrentStep change triggers the refresh; other controller property changes
            // are ignored here.
            if (e.PropertyName == GetPropertyName(() => _wizardController.CurrentStep))
            {
                if (_subscribedStep != null)
                {
                    // Removing before adding keeps the handler attached to the new step alone, and
                    // once, even if the same step is set again.
                    _subscribedStep.PropertyChanged -= CurrentStep_PropertyChanged;
                }
                // The getters compute their values on each read, so these notifications make
                // bindings re-read them for the new step.
                RaisePropertyChanged(() => StepControl);
                RaisePropertyChanged(() => IsLastStep);
                RaisePropertyChanged(() => ShowDevicesInHeader);
                RaisePropertyChanged(() => OldDeviceName);
                RaisePropertyChanged(() => NewDeviceName);
                RaisePropertyChanged(() => IsPreviousButtonVisible);
                RaisePropertyChanged(() => ShowCertificationInfo);
                RaisePropertyChanged(() => IsSignatureValid);
                RaisePropertyChanged(() => IsSigned);
                RaisePropertyChanged(() => CurrentStepNumber);
                RaisePropertyChanged(() => ShowStepInformation);
                RaisePropertyChanged(() => NextButtonText);
                // Makes the buttons re-query the controller's CanClick flags, which can differ
                // from step to step.
                OpenPreviousStepCommand.RaiseCanExecuteChanged();
                OpenNextStepCommand.RaiseCanExecuteChanged();
                CloseCommand.RaiseCanExecuteChanged();
                // A null step leaves nothing subscribed, and the next change then skips the
                // detach.
                _subscribedStep = _wizardController.CurrentStep;
                if (_subscribedStep != null)
                {
                    _subscribedStep.PropertyChanged += CurrentStep_PropertyChanged;

                }
            }
        }


        private void CurrentStep_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A step that swaps its control while it is current updates the view without a step
            // change.
            if (e.PropertyName == GetPropertyName(() => _wizardController.CurrentStep.StepControl))
            {
                RaisePropertyChanged(() => StepControl);
            }
        }

        public System.Windows.Controls.Control StepControl
        {
            get
            {
                // With no active step the view gets null instead of a null dereference.
                if (_wizardController.CurrentStep == null)
                    return null;
                
                return _wizardController.CurrentStep.StepControl;
            }
        }

        public Object FooterControl { get; private set; }

        public bool IsLastStep
        {
            get { return _wizardController.IsLastStep; }
        }
        
        public bool IsFirstStep
        {
            get { return _wizardController.IsFirstStep; }
        }

        public String NextButtonText
        {
            get
            {
                // Last step takes precedence, so a ConfirmMigrationPart on the last step still
                // shows the finish text.
                if (IsLastStep)
                    return Resources.btn_finish;

                if (_wizardController.CurrentPart is ConfirmMigrationPart)
                    return Resources.btn_migrate;

                return Resources.btn_next;
            }
        }

        // Certication info is only available after after the old configuration package has been selected in the first step
        public bool ShowDevicesInHeader
        {
            get { return !IsFirstStep; }
        }

        public bool ShowCertificationInfo
        {
            // Shown only after the first step, once a mapping is selected and its signature is not
            // valid; a valid signature hides it.
            get { return !IsFirstStep && _wizardController.WizardContext.ConfigurationMapping != null
                                      && !_wizardController.WizardContext.ConfigurationMapping.CertificationInfo.IsSignatureValid; }
        }

        public bool IsSignatureValid
        {
            // False while no mapping is selected.
            get { return _wizardController.WizardContext.ConfigurationMapping != null && _wizardController.WizardContext.ConfigurationMapping.CertificationInfo.IsSignatureValid; }
        }

        public bool IsSigned
        {
            get { return _wizardController.WizardContext.ConfigurationMapping != null && _wizardController.WizardContext.ConfigurationMapping.CertificationInfo.IsSigned; }
        }

        public String OldDeviceName
        {
            // Null until a mapping is selected; the same holds for the new device name.
            get { return _wizardController.WizardContext.ConfigurationMapping != null ? _wizardController.WizardContext.ConfigurationMapping.OldDevice.Name: null; }
        }

        public String NewDeviceName
        {
            get { return _wizardController.WizardContext.ConfigurationMapping != null ? _wizardController.WizardContext.ConfigurationMapping.NewDevice.Name: null; }
        }

        #region IsPrevious...Visible properties
        public Boolean IsPreviousButtonVisible
        {
            get { return !this.IsFirstStep; }
        }
        #endregion

        #region StepNumber
        /// <summary>
        /// Raised on each step change; TotalStepCount is read only when bound.
        /// </summary>
        public int CurrentStepNumber
        {
            get
            {
                return _wizardController.CurrentStepNumber;
            }
        }

        public int TotalStepCount
        {
            get
            {
                return _wizardController.TotalStepCount;
            }
        }

        public bool ShowStepInformation
        {
            // Hidden for parts left out of the step count and for the progress indicator step.
            get { return _wizardController.CurrentPart.IsIncludedInStepCount && !(_wizardController.CurrentStep is ProgressIndicatorStep); }
        }
        #endregion

        #region Documentation menu
        public IEnumerable<String> GetDocuments(String subFolder)
        {
            // Extensions are lowercased before the comparison, so ".PDF" also matches; other file
            // types are left out.
            var extensions = new[] { ".pdf", ".xls" };
            var folder = Path.Combine(_wizardController.WizardContext.ApplicationPath.DocumentationDir, subFolder);
            // Searches only the top level of the folder; GetFiles throws if the folder does not
            // exist.
            return Directory.GetFiles(folder, "*.*").Where(file => extensions.Contains(new FileInfo(file).Extension.ToLower())).ToArray();
        }

        /// <summary>
        /// Returns folder names, not paths, for subfolders with at least one file directly inside
        /// and a two-character name, e.g. "en"; "eng" is skipped.
        /// </summary>
        private IEnumerable<string> GetDocumentLanguageFolders()
        {
            return Directory
                .GetDirectories(_wizardController.WizardContext.ApplicationPath.DocumentationDir)
                .Where(x => Directory.EnumerateFiles(x).Any())
                .Select(Path.GetFileName)
                .Where(x => x.Length == 2);
        }
		
        /// <summary>
        /// Rebuilt from disk on every get: one item per language folder with a child per document
        /// path. A folder holding only other file types still gives an item with no children.
        /// </summary>
        public IEnumerable<DocumentationContextMenuItem> DocumentationMenuList
        {
            get
            {
                var documentationMenuItems = new List<DocumentationContextMenuItem>();
                foreach (var languageFolder in GetDocumentLanguageFolders())
                {
                    var languageMenuItem = new DocumentationContextMenuItem(languageFolder);
                    foreach (var documentPath in GetDocuments(languageFolder))
                    {
                        languageMenuItem.Children.Add(new DocumentationContextMenuItem(documentPath));
                    }

                    documentationMenuItems.Add(languageMenuItem);
                }

                return documentationMenuItems;
            }
        }
		
        #endregion

        #region OpenNextStep command
        private RelayCommand _openNextStep;

        public RelayCommand OpenNextStepCommand
        {
            get
            {
                // Created on first access and cached, so RaiseCanExecuteChanged acts on the same
                // instance the view binds to.
                return _openNextStep ?? (_openNextStep = new RelayCommand(ExecuteOpenNextStepCommand, CanExecuteOpenNextStepCommand));
            }
        }

        private void ExecuteOpenNextStepCommand()
        {
            // The current part decides how to advance; the controller is not asked directly.
            _wizardController.CurrentPart.OnNextClick();
        }

        private bool CanExecuteOpenNextStepCommand()
        {
            return _wizardController.CanClickNext;
        }
        #endregion

        #region OpenPreviousStep command
        private RelayCommand _openPreviousStep;

        public RelayCommand OpenPreviousStepCommand
        {
            get
            {
                return _openPreviousStep ?? (_openPreviousStep = new RelayCommand(ExecuteOpenPreviousStepCommand, CanExecuteOpenPreviousStepCommand));
            }
        }

        private void ExecuteOpenPreviousStepCommand()
        {
            _wizardController.CurrentPart.OnPreviousClick();
        }

        private bool CanExecuteOpenPreviousStepCommand()
        {
            return _wizardController.CanClickPrevious;
        }
        #endregion

        #region OpenDocumentation command
        private RelayCommand<String> _openDocumentationCommand;

        public RelayCommand<String> OpenDocumentationCommand
        {
            get
            {
                return _openDocumentationCommand ?? (_openDocumentationCommand = new RelayCommand<String>(ExecuteOpenDocumentationCommand, CanExecuteOpenDocumentationCommand));
            }
        }

        private void ExecuteOpenDocumentationCommand(String filePath)
        {
            // ErrorDialog asks the system to show its own error dialog when the file cannot be
            // opened.
            var psi = new ProcessStartInfo {FileName = filePath, ErrorDialog = true};
            // Disposing the Process object releases its handle without ending the application that
            // was started.
            using (var proc = new Process { StartInfo = psi })
            {
                proc.Start();
            }
        }

        private bool CanExecuteOpenDocumentationCommand(String filePath)
        {
            // Enabled only while a context exists and the path names an existing file.
            return _wizardController.WizardContext != null && File.Exists(filePath);
        }
        #endregion

        #region Close command
        private RelayCommand _closeCommand;

        public RelayCommand CloseCommand
        {
            get
            {
                return this._closeCommand ?? (this._closeCommand = new RelayCommand(this.ExecuteCloseCommand, this.CanExecuteCloseCommand));
            }
        }

        /// <summary>
        /// Success is left as it is, so stop handlers see the run as cancelled until the commit
        /// has succeeded, and a committed IED is kept.
        /// </summary>
        private void ExecuteCloseCommand()
        {
            // The controller performs the stop; this class only forwards the request.
            this._wizardController.StopMigration();
        }

        private Boolean CanExecuteCloseCommand()
        {
            // Close follows the controller's cancel flag for the current step.
            return this._wizardController.CanClickCancel;
        }
        #endregion

    }
}
