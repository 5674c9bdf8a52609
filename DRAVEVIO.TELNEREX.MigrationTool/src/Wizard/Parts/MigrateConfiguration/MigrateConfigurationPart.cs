/*
 * Runs the configuration migration in two phases. On entering, a progress step is shown while the
 * tool adapter prepares the migration on a background thread; on success, evaluation of the
 * configuration mapping starts on the UI thread with a fresh evaluation context. The part acts as
 * the form viewer: each form the evaluation reaches is shown as a wizard step whose Next commits
 * it and resumes evaluation, and the finished configuration is stored before moving on. Previous,
 * whether from a form or from a later part, rewinds the evaluation to the last form or leaves for
 * the previous part.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.MigrationTool.Properties;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.Steps;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using Thread = System.Threading.Thread;
using Form = DRAVEVIO.TELNEREX.Model.Form;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.MigrateConfiguration
{
    public class MigrateConfigurationPart : WizardPartBase, IFormViewer
    {
        private Thread _initThread;

        public override bool IsFirstStep
        {
            get
            {
                // This is the first step as long as no form-type object has been evaluated yet, so
                // there is no earlier form to go back to.
                return !WizardContext.ConfigurationMapping.EvaluationStrategy.EvaluatedObjects.Any(o => o.MappingObjectType is IFormMappingObjectType);
            }
        }

        public override bool? IsLastStep
        {
            get { return null; }
        }

        public override void OnEnteredAsNext()
        {
            base.OnEnteredAsNext();

            // All buttons stay disabled while preparation and evaluation run; they are enabled
            // again when a form is shown, and Cancel alone after an error.
            CanClickNext = false;
            CanClickPrevious = false;
            CanClickCancel = false;

            // ExecuteMigration is the continuation, and it runs on the UI thread only after
            // preparation succeeds.
            DoBeforeMigration(ExecuteMigration);
        }

        public override void OnEnteredAsPrevious()
        {
            base.OnEnteredAsPrevious();
            ShowPreviousFormOrPreviousPart();
        }

        /// <summary>
        /// Both button handlers rely on the current step being the FormWizardStep that Show
        /// installed along with its actions.
        /// </summary>
        public override void OnNextClick()
        {
            ((FormWizardStep)WizardController.CurrentStep).OnNextAction();
        }

        public override void OnPreviousClick()
        {
            ((FormWizardStep)WizardController.CurrentStep).OnPreviousAction();
        }

        private void DoBeforeMigration(Action continueAction)
        {
            var progressIndicator = new ProgressIndicator(WizardController, Resources.text_prepMigration);
            // The indicator is handed to the tool adapter, which reports preparation progress
            // through it.
            WizardController.CurrentStep = new ProgressIndicatorStep(progressIndicator);

            _initThread = new Thread(() =>
            {
                try
                {
                    WizardContext.ToolAdapter.BeforeMigrationExecuting(WizardContext, progressIndicator);
                    WizardController.OnWizardStopping -= WizardController_OnWizardStopping;
                    // Runs back on the UI thread, since the continuation starts the evaluation and
                    // shows forms.
                    WizardController.InvokeInUIThread(continueAction);
                }
                catch (Exception e)
                {
                    // On failure the migration does not continue; only Cancel is enabled again.
                    WizardController.InvokeInUIThread(() =>
                    {
                        CanClickCancel = true;
                        var caption = Resources.dlg_captionPreparingMigration;

                        string message;

                        if (e is ConfigurationToolException)
                        {
                            // A tool error adds its own message after a colon and line break;
                            // other errors get a generic text.
                            message = Resources.message_errorWhileGeneratingPreconfiguration + ":\n" + e.Message;
                        }
                        else
                        {
                            message = Resources.message_unexpectedErrorWhileGeneratingPreconfiguration;
                        }

                        MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        WizardContext.Logger.Log(LogLevel.Error, message, e);
                    });
                }
            });

            _initThread.IsBackground = true;
            _initThread.SetApartmentState(System.Threading.ApartmentState.STA);

            WizardController.OnWizardStopping += WizardController_OnWizardStopping;
            _initThread.Start();
        }

        private void WizardController_OnWizardStopping(bool success)
        {
            if (_initThread != null)
            {
                // Aborts the preparation thread when the wizard stops while this handler is
                // subscribed.
                _initThread.Abort();
            }
        }

        private void ExecuteMigration()
        {
            // The part itself is passed as the form viewer, so the evaluation shows forms through
            // Show.
            var evaluationContext = new EvaluationContext(false, this, WizardContext.ConfigurationMapping.Mapping)
                {
                    OrderCode = WizardContext.OrderCode
                };
            // Stored on the wizard context first, since rewinding uses it and the confirmation
            // part later reads its errors and warnings.
            WizardContext.EvaluationContext = evaluationContext;

            try
            {
                WizardContext.ConfigurationMapping.Evaluate(WizardContext.OldDeviceConfiguration,
                                                            evaluationContext, DoAfterMigration);
            }
            catch (Exception e)
            {
                // Only failures thrown while Evaluate is running land here; Cancel is re-enabled,
                // while Next and Previous stay off.
                CanClickCancel = true;
                Logger.Log(LogLevel.Error, Resources.message_errorMigratingConfiguration, e);
                MessageBox.Show(Resources.message_errorMigratingConfiguration,
                                Resources.dlg_captionExecutingMigration,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        private void DoAfterMigration(IConfiguration resultConfiguration)
        {
            WizardContext.MigratedConfiguration = resultConfiguration;
            WizardController.ShowNextPart();
        }

        #region IFormViewer Members

        /// <summary>
        /// All three buttons are enabled here, the only place in this part where Next and Previous
        /// come back on.
        /// </summary>
        public void Show(Form form, Action continueAction)
        {
            CanClickNext = true;
            CanClickPrevious = true;
            CanClickCancel = true;

            var formStep = new FormWizardStep(form, WizardContext.ApplicationPath);
            Logger.Log(LogLevel.Debug, String.Format("Showing form {0}", formStep.Form.Name));

            // Next commits the form's edits, disposes whichever form step is current at that
            // moment, and hands control back to the evaluation through its continuation.
            formStep.OnNextAction = () =>
            {
                Logger.Log(LogLevel.Debug, String.Format("Committing changes to form {0}", formStep.Form.Name));
                formStep.Commit();

                var currentFormStep = (WizardController.CurrentStep as FormWizardStep);
                if (currentFormStep != null)
                {
                    currentFormStep.Dispose();
                }

                continueAction();
            };
            formStep.OnPreviousAction = ShowPreviousFormOrPreviousPart;
            WizardController.CurrentStep = formStep;
        }

        #endregion

        private void RewindUntilForm()
        {
            IEvaluationStrategy evaluationStrategy = WizardContext.ConfigurationMapping.EvaluationStrategy;
            evaluationStrategy.RewindUntil(m => m.MappingObjectType is IFormMappingObjectType, WizardContext.EvaluationContext);
        }

        private void ContinueEvaluation()
        {
            WizardContext.ConfigurationMapping.EvaluationStrategy.ContinueEvaluation();
        }

        /// <summary>
        /// Rewinds to the nearest form-type object. If the strategy then stands on one, evaluation
        /// continues from that form; otherwise, when there is no current object or it is not a
        /// form, the wizard goes back to the previous part.
        /// </summary>
        private void ShowPreviousFormOrPreviousPart()
        {
            RewindUntilForm();

            var currentEvaluationObject = WizardContext.ConfigurationMapping.EvaluationStrategy.CurrentObject;
            if (currentEvaluationObject != null && currentEvaluationObject.MappingObjectType is IFormMappingObjectType)
            {
                ContinueEvaluation();
                return;
            }

            WizardController.ShowPreviousPart();
        }
    }
}
