/*
 * Declares a parameterless callback signature for when the wizard finishes.
 */
namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard
{
    public delegate void WizardFinishedEventHandler();
}
