/*
 * Exception type that carries a message and, optionally, an inner exception, with no members
 * beyond these two constructors.
 */
using System;

namespace DRAVEVIO.TELNEREX.MigrationTool
{
    public class PackageNotInstalledException : Exception
    {
        public PackageNotInstalledException(string message) : base(message)
        {
        }

        public PackageNotInstalledException(string message, Exception exception)
            : base(message, exception)
        {
        }
    }
}
