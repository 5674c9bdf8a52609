/*
 * Code-behind for a WPF window whose only code loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MappingObjectTypeLibrary.Constant
{
    /// <summary>
    /// Interaction logic for ConstantMappingObjectEditDialog.xaml
    /// </summary>
    public partial class ConstantMappingObjectEditDialog : Window
    {
        public ConstantMappingObjectEditDialog()
        {
            // Builds the elements declared in the XAML; named controls are null until this runs.
            InitializeComponent();
        }
    }
}
