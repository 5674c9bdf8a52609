// Stand-in for the host tool (not in this repository): the data behind a structure object.
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// The data of a structure object.
    /// </summary>
    public interface IPCMDataStructureObject
    {
        /// <summary>
        /// Gets the kind of the object.
        /// </summary>
        DataStructureObjectType DataStructureObjectType { get; }
    }
}
