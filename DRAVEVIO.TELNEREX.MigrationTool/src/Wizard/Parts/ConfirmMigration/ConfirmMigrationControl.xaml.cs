/*
 * Code-behind for a user control that only loads its XAML-defined content when constructed, with
 * no handlers.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.ConfirmMigration
{
	/// <summary>
	/// Interaction logic for ConfirmMigrationControl.xaml
	/// </summary>
	public partial class ConfirmMigrationControl : UserControl
	{
		public ConfirmMigrationControl()
		{
			this.InitializeComponent();
		}
	}
}
