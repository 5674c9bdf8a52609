/*
 * Declares a callback signature for wizard stopping, carrying a success flag.
 */
namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard
{
    public delegate void WizardStoppingEventHandler(bool success);
}
