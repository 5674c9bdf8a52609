/*
 * Gives access to the control a wizard step displays, with change notification.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard
{
    public interface IWizardStep : INotifyPropertyChanged
    {
        Control StepControl { get; }

    }
}
