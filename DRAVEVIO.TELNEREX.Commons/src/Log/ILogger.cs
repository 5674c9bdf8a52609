using System;

namespace DRAVEVIO.TELNEREX.Commons.Log
{
    /// <summary>
    /// The weight of the <see cref="LogLevel"/> with <see cref="LogLevel.None"/> being
    /// the lowest and <see cref="LogLevel.Fatal"/> being the highest.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// The values are spaced 10 apart so levels can be compared numerically, for example
        /// filtering with level &gt;= LogLevel.Warning.
        /// </summary>
        Debug = 0, 
        Info = 10, 
        Warning = 20, 
        Error = 30,
        Fatal = 40,
        /// <summary>
        /// Below Debug; the PCM logger writes it in the host's Wizard category.
        /// </summary>
        None = -10
    }

    /// <summary>
    /// Logging sink used by the serializers.
    /// </summary>
    public interface ILogger
    {
        void Log(LogLevel level, string message);

        void Log(LogLevel level, string message, Exception relatedException);
    }
}
