/*
 * Collects logged message text in memory, in call order, so tests can check what the code under
 * test logged; the level argument is ignored.
 */
namespace DRAVEVIO.TELNEREX.Tests
{
    using System;
    using System.Collections.Generic;
    using DRAVEVIO.TELNEREX.Commons.Log;

    /// <summary>
    /// Keeps the logged messages in memory.
    /// </summary>
    internal class TestLogger : ILogger
    {
        public List<string> Messages { get; } = new List<string>();

        public void Log(LogLevel level, string message)
        {
            Messages.Add(message);
        }

        public void Log(LogLevel level, string message, Exception relatedException)
        {
            // Only the message text is stored; the exception is not kept, so tests cannot inspect
            // it.
            Messages.Add(message);
        }
    }
}
