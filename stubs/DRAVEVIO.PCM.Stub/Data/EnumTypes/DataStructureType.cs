// Stand-in for the host tool (not in this repository): the structures of a host project.
namespace DRAVEVIO.PCM.Data.EnumTypes
{
    /// <summary>
    /// The structures (trees) of a host project.
    /// </summary>
    public enum DataStructureType
    {
        StationSB,
        VoltageLevelSB,
        LogicStructure,
        CommunicationStructure
    }
}
