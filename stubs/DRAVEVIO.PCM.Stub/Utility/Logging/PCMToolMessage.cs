// Stand-in for the host tool (not in this repository): constructing a message writes it to the
// host's log; here the log is an in-memory list, also traced.
using System.Collections.Generic;
using System.Diagnostics;

namespace DRAVEVIO.PCM.Utility.Logging
{
    /// <summary>
    /// A message in the host's log; constructing one logs it.
    /// </summary>
    public class PCMToolMessage
    {
        private static readonly List<PCMToolMessage> _log = new List<PCMToolMessage>();

        /// <summary>
        /// Logs a message of the given category.
        /// </summary>
        public PCMToolMessage(string message, Category category)
            : this(message, category, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Logs a message of the given category from a source about a structure object.
        /// </summary>
        public PCMToolMessage(string message, Category category, string source, string structureObjectName)
        {
            Message = message;
            Category = category;
            Source = source;
            StructureObjectName = structureObjectName;
            lock (_log)
            {
                _log.Add(this);
            }
            Trace.WriteLine(string.Format("[{0}] {1} {2}", category, structureObjectName, message));
        }

        /// <summary>
        /// Gets the message text.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Gets the category.
        /// </summary>
        public Category Category { get; private set; }

        /// <summary>
        /// Gets the source the message came from.
        /// </summary>
        public string Source { get; private set; }

        /// <summary>
        /// Gets the name of the structure object the message is about.
        /// </summary>
        public string StructureObjectName { get; private set; }

        /// <summary>
        /// Gets a copy of the messages logged so far.
        /// </summary>
        public static List<PCMToolMessage> Log
        {
            get
            {
                lock (_log)
                {
                    return new List<PCMToolMessage>(_log);
                }
            }
        }
    }
}
