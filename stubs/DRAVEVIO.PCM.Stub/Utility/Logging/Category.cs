// Stand-in for the host tool (not in this repository): categories of the host's message log.
namespace DRAVEVIO.PCM.Utility.Logging
{
    /// <summary>
    /// Category of a message in the host's log.
    /// </summary>
    public enum Category
    {
        Unknown,
        Debug,
        Information,
        Note,
        Warning,
        Error,
        Wizard
    }
}
