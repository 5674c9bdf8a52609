/*
 * Code-behind for a user control whose only work is building its XAML-defined content when it is
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.CommitConfiguration
{
    /// <summary>
    /// Interaction logic for CommitConfigurationControl.xaml
    /// </summary>
    public partial class CommitConfigurationControl : UserControl
    {
        public CommitConfigurationControl()
        {
            InitializeComponent();
        }
    }
}
