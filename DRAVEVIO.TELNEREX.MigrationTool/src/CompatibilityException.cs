using System;

namespace DRAVEVIO.TELNEREX.MigrationTool
{
    /// <summary>
    /// Thrown when an installed mapping package needs a newer migration tool; its message is
    /// shown to the user as it is.
    /// </summary>
    public class CompatibilityException : Exception
    {
        public CompatibilityException(string message) : base(message)
        {
        }
    }
}
