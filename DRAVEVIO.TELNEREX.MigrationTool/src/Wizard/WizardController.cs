using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Threading;
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.TELNEREX.MigrationTool.Properties;
using DRAVEVIO.TELNEREX.MigrationTool.Wizard.UI;
using GalaSoft.MvvmLight;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard
{
    /// <summary>
    /// Runs the wizard: moves through the parts in their order, keeps the step shown and opens and
    /// closes the wizard window. The window is reached only through a close action, so the
    /// navigation works without one.
    /// </summary>
    public class WizardController : ObservableObject
    {
        private readonly List<IWizardPart> _wizardParts;
        private int _currentPartIndex = -1;
        private IWizardStep _currentStep;
        private Dispatcher _dispatcher;
        private Action _closeWindow;
        private bool _isStopped;

        /// <summary>
        /// Hands every part the context and this controller, so parts can log and navigate from
        /// the start.
        /// </summary>
        /// <param name="wizardContext">The context shared by the parts.</param>
        /// <param name="wizardParts">The parts in the order the wizard shows them.</param>
        public WizardController(WizardContext wizardContext, IList<IWizardPart> wizardParts)
        {
            WizardContext = wizardContext;
            _wizardParts = wizardParts.ToList();
            foreach (var wizardPart in _wizardParts)
            {
                wizardPart.WizardContext = wizardContext;
                wizardPart.WizardController = this;
            }
        }

        /// <summary>
        /// Raised when the wizard stops: true once the commit has succeeded, also if it is then
        /// cancelled, false when it is cancelled or stopped by an error before.
        /// Handlers may block until their workers have stopped.
        /// </summary>
        public event WizardStoppingEventHandler OnWizardStopping;

        /// <summary>
        /// The context shared by the parts.
        /// </summary>
        public WizardContext WizardContext { get; private set; }

        /// <summary>
        /// The part shown, null before the wizard starts.
        /// </summary>
        public IWizardPart CurrentPart
        {
            get { return _currentPartIndex >= 0 && _currentPartIndex < _wizardParts.Count ? _wizardParts[_currentPartIndex] : null; }
        }

        /// <summary>
        /// The step shown. Setting it always raises the change, also for the same step, and the
        /// change is raised again when the current part's buttons change.
        /// </summary>
        public IWizardStep CurrentStep
        {
            get { return _currentStep; }
            set
            {
                _currentStep = value;
                RaisePropertyChanged(() => CurrentStep);
            }
        }

        /// <summary>
        /// True on the first screen: no counted part comes before the current one and the part is
        /// on its own first step.
        /// </summary>
        public bool IsFirstStep
        {
            get { return CurrentPart != null && CountedPartsBefore(_currentPartIndex) == 0 && CurrentPart.IsFirstStep; }
        }

        /// <summary>
        /// True on the last step of the last part.
        /// </summary>
        public bool IsLastStep
        {
            get { return _currentPartIndex == _wizardParts.Count - 1 && CurrentPart.IsLastStep == true; }
        }

        /// <summary>
        /// The number of the current part among the counted parts, 0 for a part not counted.
        /// </summary>
        public int CurrentStepNumber
        {
            get { return CurrentPart != null && CurrentPart.IsIncludedInStepCount ? CountedPartsBefore(_currentPartIndex) + 1 : 0; }
        }

        /// <summary>
        /// The number of parts counted as steps.
        /// </summary>
        public int TotalStepCount
        {
            get { return _wizardParts.Count(p => p.IsIncludedInStepCount); }
        }

        /// <summary>
        /// The current part's button states; all false before the wizard starts.
        /// </summary>
        public bool CanClickNext
        {
            get { return CurrentPart != null && CurrentPart.CanClickNext; }
        }

        public bool CanClickPrevious
        {
            get { return CurrentPart != null && CurrentPart.CanClickPrevious; }
        }

        public bool CanClickCancel
        {
            get { return CurrentPart != null && CurrentPart.CanClickCancel; }
        }

        /// <summary>
        /// Shows the wizard window modally over the host's main form and enters the first part
        /// once the window has loaded. Runs on the host's UI thread.
        /// </summary>
        public void StartMigration()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
            var window = new WizardWindow { DataContext = new WizardControlViewModel(this) };
            if (System.Windows.Forms.Application.OpenForms.Count > 0)
            {
                new WindowInteropHelper(window).Owner = System.Windows.Forms.Application.OpenForms[0].Handle;
            }
            _closeWindow = window.CloseWizard;
            window.Loaded += (sender, e) =>
            {
                if (CurrentPart == null)
                {
                    ShowNextPart();
                }
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Stops the wizard: the parts stop their work, the tool adapter is told, the window
        /// closes. Later calls do nothing.
        /// </summary>
        public void StopMigration()
        {
            if (_isStopped)
            {
                return;
            }
            _isStopped = true;

            try
            {
                var onWizardStopping = OnWizardStopping;
                if (onWizardStopping != null)
                {
                    onWizardStopping(WizardContext.Success);
                }
                WizardContext.ToolAdapter.OnWizardStopping(WizardContext.Success, WizardContext);

                var disposableStep = CurrentStep as IDisposable;
                if (disposableStep != null)
                {
                    disposableStep.Dispose();
                }
            }
            catch (Exception e)
            {
                WizardContext.Logger.Log(LogLevel.Error, Resources.log_unexpectedErrorStoppingMigration, e);
            }
            finally
            {
                if (_closeWindow != null)
                {
                    _closeWindow();
                }
            }
        }

        /// <summary>
        /// Leaves the current part and enters the next one; after the last part the wizard
        /// finishes. The entry hook is the last thing done, so a part may navigate from it.
        /// </summary>
        public void ShowNextPart()
        {
            if (CurrentPart != null)
            {
                CurrentPart.OnExitToNext();
            }

            if (_currentPartIndex + 1 >= _wizardParts.Count)
            {
                StopMigration();
                return;
            }

            SetCurrentPart(_currentPartIndex + 1);
            CurrentPart.OnEnteredAsNext();
        }

        /// <summary>
        /// Leaves the current part and enters the closest counted part before it.
        /// </summary>
        public void ShowPreviousPart()
        {
            var previousPartIndex = _currentPartIndex - 1;
            while (previousPartIndex >= 0 && !_wizardParts[previousPartIndex].IsIncludedInStepCount)
            {
                previousPartIndex--;
            }

            if (previousPartIndex < 0)
            {
                throw new InvalidOperationException(Resources.exception_previousPart);
            }

            CurrentPart.OnExitToPrevious();
            SetCurrentPart(previousPartIndex);
            CurrentPart.OnEnteredAsPrevious();
        }

        /// <summary>
        /// Runs the action on the wizard's UI thread without waiting for it, so a worker never
        /// waits on a UI thread that waits on the worker.
        /// </summary>
        public void InvokeInUIThread(Action action)
        {
            _dispatcher.BeginInvoke(action);
        }

        private int CountedPartsBefore(int partIndex)
        {
            return _wizardParts.Take(partIndex).Count(p => p.IsIncludedInStepCount);
        }

        private void SetCurrentPart(int partIndex)
        {
            if (CurrentPart != null)
            {
                CurrentPart.PropertyChanged -= CurrentPart_PropertyChanged;
            }
            _currentPartIndex = partIndex;
            CurrentPart.PropertyChanged += CurrentPart_PropertyChanged;
        }

        /// <summary>
        /// The view model listens to CurrentStep only, so a change of the part's buttons is passed
        /// on under that name.
        /// </summary>
        private void CurrentPart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == "CanClickNext"
                || e.PropertyName == "CanClickPrevious" || e.PropertyName == "CanClickCancel")
            {
                RaisePropertyChanged(() => CurrentStep);
            }
        }
    }
}
