// Stand-in for the host tool (not in this repository): an installed connectivity package.
using System;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// Information about an installed connectivity package.
    /// </summary>
    public interface IPCMConnPackInfo
    {
        /// <summary>
        /// Gets the package's version.
        /// </summary>
        Version Version { get; }
    }
}
