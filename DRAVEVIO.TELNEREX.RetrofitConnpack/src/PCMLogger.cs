/*
 * Maps the tool's log levels onto PCM message categories and, for each entry, constructs a
 * PCMToolMessage or PCMToolException without keeping it. Warnings and errors take a separate path
 * from the other levels.
 */
using DRAVEVIO.TELNEREX.Commons.Log;
using DRAVEVIO.PCM.Utility.Exceptions;
using DRAVEVIO.PCM.Utility.Logging;

namespace DRAVEVIO.TELNEREX.RetrofitConnpack
{
    /// <summary>
    /// Logger for PCM logging.
    /// </summary>
    public class PCMLogger : ILogger
    {
        /// <see cref="ILogger.StructureObjectName"/>
        public string StructureObjectName { get; set; }

        /// <see cref="ILogger.Log(DRAVEVIO.TELNEREX.Commons.Log.LogLevel,string)"/>
        public void Log(LogLevel level, string message)
        {
            // Passing null sends this through the same path, so a warning or error logged without
            // an exception yields only the PCMToolException.
            this.Log(level, message, null);
        }

        /// <see cref="ILogger.Log(DRAVEVIO.TELNEREX.Commons.Log.LogLevel,string,System.Exception)"/>
        public void Log(LogLevel level, string message, System.Exception relatedException)
        {
            Category category;

            switch (level)
            {
                // None uses the Wizard category, the same category given to exception details
                // below.
                case LogLevel.None:
                    category = Category.Wizard;
                    break;
                case LogLevel.Debug:
                    category = Category.Debug;
                    break;
                case LogLevel.Info:
                    category = Category.Information;
                    break;
                case LogLevel.Warning:
                    category = Category.Warning;
                    break;
                case LogLevel.Error:
                    category = Category.Error;
                    break;
                // Values outside the five named levels become Unknown and take the plain-message
                // path.
                default:
                    category = Category.Unknown;
                    break;
            }

            if ((category == Category.Warning) || (category == Category.Error))
            {
                // The exception text goes after " - " in an extra Wizard message, built before the
                // exception object.
                if (relatedException != null)
                {
                    var detailedMessage = string.Format("{0} - {1}", message, relatedException);
                    new PCMToolMessage(detailedMessage, Category.Wizard, string.Empty, this.StructureObjectName);
                }

                // Warning and error both end here, carrying only the bare message, without the
                // category or StructureObjectName.
                new PCMToolException(message);
            }
            else
            {
                new PCMToolMessage(message, category, string.Empty, this.StructureObjectName);
            }
        }
    }
}
