// Stand-in for the host tool (not in this repository): access to a project's structures.
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// Gives the structures of the open project.
    /// </summary>
    public interface IPCMNavigator
    {
        /// <summary>
        /// Gets the structure of the given type.
        /// </summary>
        IPCMNavigatorStructure GetStructure(DataStructureType structureType);
    }
}
