/*
 * Shows how the migration evaluation ended. On entering, it reads error and warning messages from
 * the wizard's shared evaluation context. If any error exists it lists the errors and blocks Next;
 * if there are no errors but some warnings it lists the warnings. The list caption follows the
 * same error test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DRAVEVIO.TELNEREX.MigrationTool.Properties;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.ConfirmMigration
{
    public class ConfirmMigrationPart : SingleStepWizardPartBase
    {
        private IEnumerable<string> _migrationMessages;

        public override void OnEnteredAsNext()
        {
            base.OnEnteredAsNext();


            var errors =
                WizardContext.EvaluationContext.Errors.Select(x => x.Message);

            var warnings =
                WizardContext.EvaluationContext.Warnings.Select(x => x.Message);

            // With errors, the error messages are shown; with only warnings, those are shown; with
            // neither, MigrationMessages keeps whatever it held before.
            if (!MigrationSuccessful)
            {
                MigrationMessages = errors;
                CanClickNext = false;

            } else if (HasWarnings)
            {
                MigrationMessages = warnings;
            }

            if (MigrationSuccessful)
            {
                CanClickNext = true;
            }

            // WPF treats an empty name as a change to all properties, so the computed flags, which
            // raise no notification of their own, are read again.
            RaisePropertyChanged(string.Empty);
        }

        public override Control StepControl
        {
            // A new control is built on each read.
            get { return new ConfirmMigrationControl { DataContext = this }; } 
        }

        public bool MigrationSuccessful
        {
            get { return !HasErrors; }
        }

        public bool HasWarnings
        {
            get { return WizardContext.EvaluationContext.Warnings.Any(); }
        }

        public bool HasErrors
        {
            get { return WizardContext.EvaluationContext.Errors.Any(); }
        }

        public IEnumerable<string> MigrationMessages
        {
            get { return _migrationMessages; }
            set
            {
                _migrationMessages = value;

                RaisePropertyChanged(() => MigrationMessages);
                RaisePropertyChanged(() => ListViewCaption);
            }
        }

        public string ListViewCaption
        {
            get
            {
                return !HasErrors ? Resources.text_warningsHeader : Resources.text_errorsHeader;
            }
        }
    }
}
