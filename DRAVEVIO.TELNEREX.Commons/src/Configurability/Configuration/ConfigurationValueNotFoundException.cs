/*
 * Exception type that only forwards a caller-supplied message to the base Exception.
 */
using System;

namespace DRAVEVIO.TELNEREX.Commons.Configurability.Configuration
{
    public class ConfigurationValueNotFoundException : Exception
    {
        public ConfigurationValueNotFoundException(string message)
            : base(message)
        {

        }
    }
}
