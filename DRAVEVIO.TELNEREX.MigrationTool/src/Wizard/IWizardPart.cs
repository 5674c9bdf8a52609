using System.ComponentModel;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard
{
    /// <summary>
    /// A section of the wizard that holds one or more steps and controls navigation and button
    /// state while it is current.
    /// </summary>
    public interface IWizardPart : INotifyPropertyChanged
    {
        WizardContext WizardContext { get; set; }

        WizardController WizardController { get; set; }

        /// <summary>
        /// Gets a value indicating whether the user can proceed to the next wizard step.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is next step enabled; otherwise, <c>false</c>.
        /// </value>
        bool CanClickNext { get; }

        /// <summary>
        /// Gets a value indicating whether the user can proceed to the previous wizard step.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is previous step enabled; otherwise, <c>false</c>.
        /// </value>
        bool CanClickPrevious { get; }

        /// <summary>
        /// Gets a value indicating whether the user can cancel the wizard or not.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can cancel; otherwise, <c>false</c>.
        /// </value>
        bool CanClickCancel { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is first step in wizard.
        /// </summary>
        /// <value><c>true</c> if this instance is first step; otherwise, <c>false</c>.</value>
        bool IsFirstStep { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is last step in wizard.
        /// NULL if progressbar
        /// </summary>
        /// <value><c>true</c> if this instance is last step; otherwise, <c>false</c>.</value>
        bool? IsLastStep { get; }

        /// <summary>
        /// When false, the step counter is hidden while this part is current.
        /// </summary>
        bool IsIncludedInStepCount { get; }

        /// <summary>
        /// Called when the next or previous button is pressed; the part itself decides whether to
        /// move and where to.
        /// </summary>
        void OnNextClick();

        void OnPreviousClick();

        /// <summary>
        /// Entry and exit hooks are told the direction of travel, so a part can treat going forward
        /// and going back differently.
        /// </summary>
        void OnEnteredAsNext();

        void OnEnteredAsPrevious();

        void OnExitToNext();

        void OnExitToPrevious();
    }
}
