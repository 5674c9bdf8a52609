using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.SelectConfigurationFile
{
    /// <summary>
    /// Interaction logic for SelectConfigurationFileControl.xaml
    /// </summary>
    public partial class SelectConfigurationFileControl : UserControl
    {
        /// <summary>
        /// The double-click handler below casts DataContext to SelectConfigurationFilePart, so this
        /// control only works with that part as its DataContext.
        /// </summary>
        public SelectConfigurationFileControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// clicking is disabled an this is the workaround
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBxConfigurationFile_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ((SelectConfigurationFilePart)DataContext).BrowseConfigurationFileCommand.Execute(null);
        }

    }
}
