/*
 * Code-behind that makes the Return key in the order code box act as the wizard's Next button,
 * through the part in DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.SetOrderCode
{
    /// <summary>
    /// Interaction logic for SetOrderCodeControl.xaml
    /// </summary>
    public partial class SetOrderCodeControl : UserControl
    {
        public SetOrderCodeControl()
        {
            InitializeComponent();
        }

        private void txtBxOrderCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // DataContext must be a SetOrderCodePart, or this cast throws
                // InvalidCastException.
                var dataContext = ((SetOrderCodePart)DataContext);
                if (dataContext.CanClickNext)
                {
                    dataContext.OnNextClick();
                }

                // Set even when Next is disabled, so Return stops bubbling after this handler.
                e.Handled = true;
            }
        }
    }
}
