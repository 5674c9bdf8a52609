// Stand-in for the host tool (not in this repository): the kinds of objects in a structure.
namespace DRAVEVIO.PCM.Data.EnumTypes
{
    /// <summary>
    /// The kinds of objects in a host structure; object types place themselves by these.
    /// </summary>
    public enum DataStructureObjectType
    {
        StationSB_SubModuleParent,
        Bay_100,
        SystemManaged,
        RetrofitIED,
        Iec61850SubNetwork
    }
}
