/*
 * Receives progress updates as a percentage together with a message.
 */
namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard
{
    public interface IProgressListener
    {
         void UpdateProgress(double percent, string message);
    }
}
