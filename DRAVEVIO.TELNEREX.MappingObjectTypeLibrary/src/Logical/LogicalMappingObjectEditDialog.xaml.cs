/*
 * WPF dialog window code-behind whose constructor just loads the layout defined in the matching
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MappingObjectTypeLibrary.Logical
{
    /// <summary>
    /// Interaction logic for LogicalMappingObjectEditDialog.xaml
    /// </summary>
    public partial class LogicalMappingObjectEditDialog : Window
    {
        public LogicalMappingObjectEditDialog()
        {
            // Named XAML elements stay null until this call builds the window's content.
            InitializeComponent();
        }
    }
}
