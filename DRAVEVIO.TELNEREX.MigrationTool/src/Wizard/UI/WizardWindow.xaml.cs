using System;
using System.ComponentModel;
using System.Windows;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.UI
{
    /// <summary>
    /// Interaction logic for WizardWindow.xaml: the wizard window over a
    /// <see cref="WizardControlViewModel"/>.
    /// </summary>
    public partial class WizardWindow : Window
    {
        private bool _isClosedByController;

        public WizardWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the window when the wizard has stopped.
        /// </summary>
        public void CloseWizard()
        {
            _isClosedByController = true;
            Close();
        }

        /// <summary>
        /// Closing the window by its frame goes the Cancel way, and only while Cancel is enabled.
        /// The close is refused here and Cancel runs afterwards, as a window cannot be closed
        /// again while it is closing.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_isClosedByController)
            {
                return;
            }

            e.Cancel = true;
            var closeCommand = ((WizardControlViewModel)DataContext).CloseCommand;
            if (closeCommand.CanExecute(null))
            {
                Dispatcher.BeginInvoke(new Action(() => closeCommand.Execute(null)));
            }
        }
    }
}
