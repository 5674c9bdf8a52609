/*
 * Progress view shown as a wizard step that also serves as the progress listener for long
 * operations. UpdateProgress may be called from any thread, because it routes the bar and message
 * updates through the controller's UI-thread invoke. The bar spans 0 to 100, so a reported percent
 * maps directly onto it.
 */
#region

using System.Windows.Controls;
using System.Windows.Media.Animation;

#endregion

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Steps
{
    /// <summary>
    ///     Interaction logic for ProgressIndicator.xaml
    /// </summary>
    public partial class ProgressIndicator : IProgressListener
    {
        #region Fields

        private readonly WizardController _controller;

        #endregion

        #region Constructors and Destructors

        public ProgressIndicator(WizardController controller, string title)
        {
            InitializeComponent();
            _controller = controller;
            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
            this.title.Text = title;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The percent is used as the bar value unchanged; for example, 50 fills half of the 0 to
        /// 100 range.
        /// </summary>
        public void UpdateProgress(double percent, string message)
        {
            _controller.InvokeInUIThread(() =>
                {
                    progressBar.Value = percent;
                    progressMessage.Text = message;
                });
        }

        #endregion
    }
}
