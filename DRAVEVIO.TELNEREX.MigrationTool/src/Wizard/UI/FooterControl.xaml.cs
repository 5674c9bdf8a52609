/*
 * Code-behind for the footer, whose documentation button opens the documents context menu, placed
 * against the whole footer rather than the button.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.UI
{
    /// <summary>
    /// Interaction logic for FooterControl.xaml
    /// </summary>
    public partial class FooterControl : UserControl
    {
        public FooterControl()
        {
            this.InitializeComponent();
        }
        private void btnDocumentation_Click(object sender, RoutedEventArgs e)
        {
            this.documentsContextMenu.PlacementTarget = this;
            this.documentsContextMenu.IsOpen = true;
            // Stops the click from bubbling to parent elements.
            e.Handled = true;
        }
    }
}
