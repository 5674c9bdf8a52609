// Stand-in for the host tool (not in this repository): an installed connectivity package.
using System;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.Stub
{
    /// <summary>
    /// Version of an installed connectivity package.
    /// </summary>
    public class PCMConnPackInfo : IPCMConnPackInfo
    {
        /// <summary>
        /// Initializes a new instance with the package's version.
        /// </summary>
        public PCMConnPackInfo(Version version)
        {
            Version = version;
        }

        /// <see cref="IPCMConnPackInfo.Version"/>
        public Version Version { get; private set; }
    }
}
