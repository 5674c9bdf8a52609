/*
 * Code-behind for the wizard's package-loading view; the control's content comes from its XAML
 * markup.
 */
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.LoadingPackages
{
    /// <summary>
    /// Interaction logic for LoadingPackagesControl.xaml
    /// </summary>
    public partial class LoadingPackagesControl : UserControl
    {
        public LoadingPackagesControl()
        {
            // Builds the child elements declared in the XAML.
            InitializeComponent();
        }
    }
}
