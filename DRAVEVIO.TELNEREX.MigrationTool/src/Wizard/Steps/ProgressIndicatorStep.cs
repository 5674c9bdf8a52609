using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Steps
{
    /// <summary>
    /// Inherits from  <see cref="WizardStepBase"/> to enable binding to a <see cref="ProgressIndicator"/> for IWizardPart
    /// Specifies <see cref="WizardStepBase.StepControl "/> as <see cref="ProgressIndicator"/>
    /// </summary>
    public class ProgressIndicatorStep : WizardStepBase
    {
        private readonly ProgressIndicator _indicator;

        /// <summary>
        /// Constructor for <see cref="ProgressIndicatorStep"/> needs <see cref="ProgressIndicator"/> as a parameter
        /// </summary>
        /// <param name="indicator"></param>
        public ProgressIndicatorStep(ProgressIndicator indicator)
        {
            // The reference is kept as given and returned by StepControl, so this step shows the
            // same indicator instance its creator holds. The step never creates one itself.
            _indicator = indicator;
        }

        /// <summary>
        /// Gets <see cref="ProgressIndicator"/>
        /// </summary>
        public override Control StepControl
        {
            get { return _indicator; }
        }
    }
}
