using System.Windows.Controls;
using GalaSoft.MvvmLight;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard
{
    /// <summary>
    /// Base class for Wizard steps that have a FrameworkElement.
    /// </summary>
    public abstract class WizardStepBase : ViewModelBase, IWizardStep
    {
        #region Implementation of IWizardStep

        /// <summary>
        /// Each step supplies the control the wizard shows for it. ViewModelBase provides property
        /// change notification.
        /// </summary>
        public abstract Control StepControl
        {
            get;
        }

        #endregion
    }
}
