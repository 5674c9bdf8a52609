/*
 * WPF dialog window whose shown code-behind only builds the layout declared in its XAML.
 */
using DRAVEVIO.TELNEREX.Util;
using System.Windows;
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MappingObjectTypeLibrary.Match
{
    /// <summary>
    /// Interaction logic for MatchMappingObjectEditDialog.xaml
    /// </summary>
    public partial class MatchMappingObjectEditDialog : Window
    {

        public MatchMappingObjectEditDialog()
        {
            // Named XAML elements are null until this call creates them.
            InitializeComponent();
        }
    }
}
