/*
 * Code-behind of a WPF user control that adds no behaviour beyond building the layout declared in
 * its XAML.
 */
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.SelectMappingPackage
{
    /// <summary>
    /// Interaction logic for SelectMappingPackageControl.xaml
    /// </summary>
    public partial class SelectMappingPackageControl : UserControl
    {
        public SelectMappingPackageControl()
        {
            // Named elements from the XAML stay null until this call has built them.
            InitializeComponent();
        }
    }
}
