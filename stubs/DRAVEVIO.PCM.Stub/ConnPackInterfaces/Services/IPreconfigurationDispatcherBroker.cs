// Stand-in for the host tool (not in this repository): implemented by the object type of a
// connectivity package that offers pre-configuration.
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.ConnPackInterfaces.Services
{
    /// <summary>
    /// Gives the pre-configuration service of an IED.
    /// </summary>
    public interface IPreconfigurationDispatcherBroker
    {
        /// <summary>
        /// Gets a pre-configuration dispatcher for the IED.
        /// </summary>
        IPreconfigurationDispatcher GetPreconfigurationDispatcher(IPCMNavigatorStructureObject nso);
    }
}
