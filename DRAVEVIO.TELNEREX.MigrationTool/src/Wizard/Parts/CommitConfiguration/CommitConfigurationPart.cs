/*
 * Runs the migrated-configuration commit on a background STA thread while a progress indicator is
 * shown as the wizard's current step. On success the result goes back to the UI thread, where the
 * part builds the report and the evaluation message list, shows itself again and enables Next. A
 * wizard stop during the commit asks the adapter to cancel. It then waits on a handle that the
 * commit thread sets in its finally block, whether the commit succeeded, failed or was canceled. A
 * failure shows a message box, logs the error and stops the migration.
 */
using System.Linq;
using DRAVEVIO.TELNEREX.Commons.Evaluation;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.Commons.Reporting.Migration;
using DRAVEVIO.TELNEREX.MigrationTool.Properties;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Steps;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.CommitConfiguration
{
    public class CommitConfigurationPart : SingleStepWizardPartBase
    {
        private System.Threading.Thread _commitThread;
        private System.Threading.EventWaitHandle _cancelCommitHandle;

        #region Public Properties

        /// <summary>
        /// Returns false unconditionally, so this part never offers a way back.
        /// </summary>
        public override bool CanClickPrevious
        {
            get { return false; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Next is disabled before the commit starts and only AfterCommit turns it back on, so a
        /// failed or canceled commit leaves it off.
        /// </summary>
        public override void OnEnteredAsNext()
        {
            CanClickNext = false;
            base.OnEnteredAsNext();
            ExecuteCommit();
        }

        /// <summary>
        /// Flattens the evaluation context into one list: errors first, then warnings, then notes,
        /// each tagged with its type. For example, one error and two notes give three entries with
        /// the error first, and empty collections add nothing.
        /// </summary>
        private System.Collections.Generic.List<EvaluationMessageObject> GetEvaluationMessages(WizardContext wizardContext) {
            var objectList = new System.Collections.Generic.List<EvaluationMessageObject>();
            objectList.AddRange(wizardContext.EvaluationContext.Errors.Select(x => new EvaluationMessageObject(x, EvaluationMessageObjectType.Error)));
            objectList.AddRange(wizardContext.EvaluationContext.Warnings.Select(x => new EvaluationMessageObject(x, EvaluationMessageObjectType.Warning)));
            objectList.AddRange(wizardContext.EvaluationContext.Notes.Select(x => new EvaluationMessageObject(x, EvaluationMessageObjectType.Note)));
            return objectList;
        }

        private void ExecuteCommit()
        {
            // The same indicator is both the displayed step and the listener handed to the
            // adapter, so progress reported from the commit thread reaches this view.
            var progressListener = new ProgressIndicator(WizardController, Resources.progressMsg_applyingMigration);
            WizardController.CurrentStep = new ProgressIndicatorStep(progressListener);

            //Using thread due to fact that RelayTool2 does not support performing some operations in UI thread.
            //For instance RelayDB (RelayTool2 objects database) would be locked. This lock is done to prevent accidentally migration of objects deleted after
            //loading configuration into RelayTool2. (At least that's reason we are aware of).
            _commitThread = new System.Threading.Thread(() =>
                {
                    try
                    {
                        // Blocks the worker thread until the adapter finishes or honors a cancel
                        // request.
                        WizardContext.ToolAdapter.CommitMigratedConfiguration(WizardContext, progressListener);
                        // Removing the handler here means a wizard stop after a finished commit
                        // neither calls CancelCommit nor waits on the handle.
                        WizardController.OnWizardStopping -= WizardController_OnWizardStopping;
                        // After a cancel, results are not shown.
                        if (!WizardContext.ToolAdapter.IsCommitCanceled)
                        {
                            // AfterCommit changes view-model state and the current step, so it is
                            // marshalled to the UI thread instead of running here.
                            WizardController.InvokeInUIThread(AfterCommit);
                        }
                    }
                    catch (System.Exception e)
                    {
                        // A failed commit has ended as well, so the stop below no longer has to
                        // cancel it.
                        WizardController.OnWizardStopping -= WizardController_OnWizardStopping;
                        WizardController.InvokeInUIThread(() =>
                            {
                                var msgBoxCaption = Resources.dlg_captionCommittingConfiguration;
                                // A ConfigurationToolException has its message appended on a new
                                // line after the standard text; any other exception shows only a
                                // generic text, while the log below still receives the exception
                                // itself.
                                var msgBoxText = (e is ConfigurationToolException) ?
                                    string.Format("{0}\n{1}", Resources.message_errorWhileApplyingConfiguration, e.Message) :
                                    Resources.message_unexpectedErrorWhileApplyingConfiguration;
                                // MessageBox.Show is modal, so logging and stopping the migration
                                // wait until the user closes the dialog.
                                System.Windows.Forms.MessageBox.Show(msgBoxText, msgBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                WizardContext.Logger.Log(LogLevel.Error, msgBoxText, e);
                                WizardController.StopMigration();
                            });
                    }
                    finally
                    {
                        // Releases the thread blocked in WizardController_OnWizardStopping, however
                        // the commit has ended.
                        _cancelCommitHandle.Set();
                    }
                }) {IsBackground = true};

            // Must be called before Start, because SetApartmentState throws once the thread is
            // running; IsBackground lets the process exit without waiting for this thread.
            _commitThread.SetApartmentState(System.Threading.ApartmentState.STA);
            // Subscribed before Start so that a stop raised while the commit runs is handled, and
            // the handle exists before, so a stop as the commit ends finds it set.
            _cancelCommitHandle = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);
            WizardController.OnWizardStopping += WizardController_OnWizardStopping;
            _commitThread.Start();
        }

        /// <summary>
        /// If the commit is still running, this asks the adapter to cancel and blocks the stopping
        /// thread until the commit thread signals its end. The auto-reset handle releases one
        /// waiter per Set.
        /// </summary>
        private void WizardController_OnWizardStopping(bool success)
        {
            // The null check covers a stop raised before any commit was started; a thread that is
            // no longer alive has already ended, so nothing is canceled or awaited.
            if ((_commitThread != null) && _commitThread.IsAlive)
            {
                WizardContext.ToolAdapter.CancelCommit();
                // If the commit thread called Set before this wait, the auto-reset handle stays
                // signaled and WaitOne returns at once.
                _cancelCommitHandle.WaitOne();
                // Each handle serves one commit; ExecuteCommit creates a fresh one on every run.
                _cancelCommitHandle.Dispose();
            }
        }

        /// <summary>
        /// GenerateReport must run before the view model is created, because it fills
        /// WizardContext.ReportPath, which the view model receives.
        /// </summary>
        private void AfterCommit()
        {
            var objectList = GetEvaluationMessages(WizardContext);
            GenerateReport();
            ErrorListViewModel = new EvaluationMessageListViewModel(WizardContext.ReportPath, objectList, false);
            // Replaces the progress step with this part so the commit result is displayed.
            WizardController.CurrentStep = this;
            CanClickNext = true;
            WizardContext.Success = true;
            // An empty property name is the INotifyPropertyChanged convention for "all properties
            // changed", refreshing bindings such as HasWarnings and NewDeviceName.
            RaisePropertyChanged(string.Empty);
        }

        public override System.Windows.Controls.Control StepControl
        {
            // Every read builds a new control bound to this part; nothing is cached.
            get { return new CommitConfigurationControl {DataContext = this}; }
        }

        private void GenerateReport()
        {
            // Collects evaluation results, output and template paths, the mapping and adapter
            // metadata; only the file name of the configuration file is kept, not its directory.
            var reportInfo = new ReportInfo
                {
                    EvaluationContext = WizardContext.EvaluationContext,
                    TargetPath = WizardContext.ApplicationPath.ReportOutputDirectory,
                    TemplatePath = WizardContext.ApplicationPath.ReportTemplatePath,
                    ConfigurationMapping = WizardContext.ConfigurationMapping,
                    OrderCode = WizardContext.OrderCode.Value,
                    ConfigurationFileName = System.IO.Path.GetFileName(WizardContext.ConfigurationFileName),
                    ToolAdapterName = WizardContext.ToolAdapter.ToolAdapterName,
                    ToolAdapterVersion = WizardContext.ToolAdapter.ToolAdapterVersion,
                    ToolName = WizardContext.ToolAdapter.ToolName,
                    ToolVersion = WizardContext.ToolAdapter.ToolVersion,
                    EnabledFunctions = WizardContext.ToolAdapter.GetEnabledFunctions().ToList(),
                    DependencyVersions = WizardContext.ToolAdapter.GetDependencyVersionInfo(),
                    SerializationParameter = WizardContext.SerializationParameter
                };
            var reportGenerator = new ReportGenerator(reportInfo);
            // The returned path is stored in the context so AfterCommit can hand it to the message
            // list.
            WizardContext.ReportPath = reportGenerator.Generate();
        }

        #endregion

        #region Properties

        public EvaluationMessageListViewModel ErrorListViewModel
        {
            get
            {
                return _errorListViewModel;
            }
            private set
            {
                // Assigning the same instance again raises no change notification.
                if (_errorListViewModel == value)
                {
                    return;
                }
                _errorListViewModel = value;
                RaisePropertyChanged(() => ErrorListViewModel);
            }
        }

        private EvaluationMessageListViewModel _errorListViewModel;

        public string NewDeviceName
        {
            get { return WizardContext.ConfigurationMapping.NewDevice.Name; }
        }

        /// <summary>
        /// Evaluated on every read; true as soon as at least one warning exists.
        /// </summary>
        public bool HasWarnings
        {
            get { return WizardContext.EvaluationContext.Warnings.Any(); }
        }
        #endregion
    }
}
