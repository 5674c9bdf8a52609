/*
 * Code-behind for a WPF window whose only code loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MappingObjectTypeLibrary.Filter
{
    /// <summary>
    /// Interaction logic for FilterMappingObjectEditDialog.xaml
    /// </summary>
    public partial class FilterMappingObjectEditDialog : Window
    {
        public FilterMappingObjectEditDialog()
        {
            // Builds the elements declared in the XAML; named controls are null until this runs.
            InitializeComponent();
        }
    }
}
