// Stand-in for the host tool (not in this repository): when a structure hook is called.
namespace DRAVEVIO.PCM.Data.EnumTypes
{
    /// <summary>
    /// Phase of a structure change in which the host calls an object type's hook.
    /// </summary>
    public enum HookPhase
    {
        Pre,
        Post
    }
}
