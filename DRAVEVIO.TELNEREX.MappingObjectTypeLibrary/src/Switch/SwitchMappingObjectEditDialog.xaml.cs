/*
 * Code-behind for a WPF window whose only code loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MappingObjectTypeLibrary.Switch
{
    /// <summary>
    /// Interaction logic for SwitchMappingObjectEditDialog.xaml
    /// </summary>
    public partial class SwitchMappingObjectEditDialog : Window
    {
        public SwitchMappingObjectEditDialog()
        {
            // Builds the elements declared in the XAML; named controls are null until this runs.
            InitializeComponent();
        }
    }
}
