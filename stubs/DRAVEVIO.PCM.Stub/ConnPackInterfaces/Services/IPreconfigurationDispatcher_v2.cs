// Stand-in for the host tool (not in this repository): the second version of the
// pre-configuration service, which also maps object ids.
using System;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.ConnPackInterfaces.Services
{
    /// <summary>
    /// Pre-configuration service that knows which object of a new IED replaces an old one.
    /// </summary>
    public interface IPreconfigurationDispatcher_v2
    {
        /// <summary>
        /// Gets the id of the object replacing the old one for the order code.
        /// </summary>
        Guid GetReplacementId(IPCMNavigatorStructureObject nso, Guid oldId, string orderCode);
    }
}
