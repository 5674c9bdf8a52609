using System.Windows;
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MappingObjectTypeLibrary.Note {
    /// <summary>
    /// Interaction logic for NoteMappingObjectEditDialog.xaml
    /// </summary>
    public partial class NoteMappingObjectEditDialog : Window {
        /// <summary>
        /// Named controls like txtBoxName and MessageTextBox stay null until InitializeComponent
        /// loads the XAML.
        /// </summary>
        public NoteMappingObjectEditDialog() {
            //  Initialize UI components
            InitializeComponent();
        }
    }
}
