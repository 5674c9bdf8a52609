// Stand-in for the host tool (not in this repository): constructing the exception reports it in
// the host's error list; here the list is in memory, also traced.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace DRAVEVIO.PCM.Utility.Exceptions
{
    /// <summary>
    /// An error reported to the host; constructing one reports it.
    /// </summary>
    public class PCMToolException : Exception
    {
        private static readonly List<PCMToolException> _reported = new List<PCMToolException>();

        /// <summary>
        /// Reports an error.
        /// </summary>
        public PCMToolException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// Reports an error caused by another exception.
        /// </summary>
        public PCMToolException(string message, Exception innerException)
            : base(message, innerException)
        {
            lock (_reported)
            {
                _reported.Add(this);
            }
            Trace.WriteLine(string.Format("[Error] {0} {1}", message, innerException));
        }

        /// <summary>
        /// Gets a copy of the errors reported so far.
        /// </summary>
        public static List<PCMToolException> Reported
        {
            get
            {
                lock (_reported)
                {
                    return new List<PCMToolException>(_reported);
                }
            }
        }
    }
}
