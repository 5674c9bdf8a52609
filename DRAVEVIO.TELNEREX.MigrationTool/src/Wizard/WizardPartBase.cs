/*
 * Base view models for wizard parts. WizardPartBase keeps the Next, Previous and Cancel button
 * states as bindable properties and logs through the shared WizardContext.
 * SingleStepWizardPartBase forwards navigation to the WizardController, logs each event and
 * registers itself as the current step when entered. WizardContext and WizardController must be
 * assigned before these members run.
 */
using System.Windows.Controls;
using DRAVEVIO.TELNEREX.Commons.Log;
using GalaSoft.MvvmLight;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard
{
    /// <summary>
    /// Base class for IWizardParts that implements the basic behaviour required to exchange information between
    /// IWizardParts and a WizardController. 
    /// (Implementors must, of course, either implement IWizardPart or inherit from WizardStepBase)
    /// </summary>
    public abstract class WizardPartBase : ViewModelBase, IWizardPart
    {
        private bool _canClickPrevious = true;
        /// <summary>
        /// Starts false, so Next stays disabled until a derived part enables it, while Previous and
        /// Cancel start enabled.
        /// </summary>
        private bool _canClickNext;
        private bool _canClickCancel = true;

        /// <summary>
        /// Read through the context on each access, so it throws NullReferenceException while
        /// WizardContext is unset.
        /// </summary>
        public ILogger Logger
        {
            get { return WizardContext.Logger; }
        }

        public WizardContext WizardContext
        {
            get;
            set;
        }

        public WizardController WizardController { get; set; }

        public virtual bool CanClickNext
        {
            get { return _canClickNext; }
            // Raises PropertyChanged on every assignment, even when the value is unchanged. Only
            // derived parts may set it.
            protected set
            {
                _canClickNext = value;
                this.RaisePropertyChanged(() => CanClickNext);
            }
        }

        public virtual bool CanClickPrevious
        {
            get { return _canClickPrevious; }
            protected set
            {
                _canClickPrevious = value;
                this.RaisePropertyChanged(() => CanClickPrevious);
            }
        }

        public virtual bool CanClickCancel
        {
            get { return _canClickCancel; }
            protected set
            {
                _canClickCancel = value;
                this.RaisePropertyChanged(() => CanClickCancel);
            }
        }

        public abstract bool IsFirstStep { get; }

        public abstract bool? IsLastStep { get; }

        public virtual bool IsIncludedInStepCount
        {
            get { return true; }
        }

        public virtual void OnEnteredAsNext()
        {
        }

        public virtual void OnEnteredAsPrevious()
        {
        }

        public virtual void OnExitToNext()
        {
        }

        public virtual void OnExitToPrevious()
        {
        }

        public abstract void OnNextClick();

        public abstract void OnPreviousClick();
    }


    /// <summary>
    /// Base class for IWizardParts that represent just a single step.
    /// Implementors must, when not inheriting from this class, implement all the methods of IWizardStep as well.
    /// </summary>
    public abstract class SingleStepWizardPartBase : WizardPartBase, IWizardStep
    {
        #region Implementation of IWizardStep
        public override bool IsFirstStep
        {
            get { return true; }
        }

        public override bool? IsLastStep
        {
            get { return true; }
        }

        public override void OnNextClick()
        {
            Logger.Log(LogLevel.Debug, string.Format("Next click in step {0}", GetType().Name));
            // Overrides such as SelectMappingPackagePart's do their own work first and skip this
            // call on failure, which keeps the wizard on the current step.
            WizardController.ShowNextPart();
        }

        public override void OnPreviousClick()
        {
            Logger.Log(LogLevel.Debug, string.Format("Previous click in step {0}", GetType().Name));
            WizardController.ShowPreviousPart();
        }

        public override void OnEnteredAsNext()
        {
            Logger.Log(LogLevel.Debug, string.Format("Entered step {0}", GetType().Name));
            // An override that does not call this base method must set CurrentStep itself.
            WizardController.CurrentStep = this;

        }

        public override void OnEnteredAsPrevious()
        {
            Logger.Log(LogLevel.Debug, string.Format("Entered step {0}", GetType().Name));
            WizardController.CurrentStep = this;
        }

        /// <summary>
        /// SelectMappingPackagePart, for example, creates its control once and sets itself as the
        /// DataContext.
        /// </summary>
        public abstract Control StepControl
        {
            get;
        }
        #endregion
    }
}
