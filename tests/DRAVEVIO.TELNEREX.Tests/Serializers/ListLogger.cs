using System;
using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Commons.Log;

namespace DRAVEVIO.TELNEREX.Tests.Serializers
{
    /// <summary>
    /// Collects log messages as "Level: message".
    /// </summary>
    internal class ListLogger : ILogger
    {
        public readonly List<string> Messages = new List<string>();

        public void Log(LogLevel level, string message)
        {
            Messages.Add(level + ": " + message);
        }

        public void Log(LogLevel level, string message, Exception relatedException)
        {
            Log(level, message);
        }
    }
}
