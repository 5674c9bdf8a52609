/*
 * Exception type whose constructors pass their message unchanged to the base Exception, with an
 * optional inner exception.
 */
using System;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard
{
    public class ConfigurationToolException : Exception
    {
        public ConfigurationToolException(string localizedMessage)
            : base(localizedMessage)
        {
        }

        /// <summary>
        /// Keeps the original exception as InnerException so its details and stack trace stay
        /// available.
        /// </summary>
        public ConfigurationToolException(string localizedMessage, Exception innerException)
            : base(localizedMessage, innerException)
        {
        }
    }
}
