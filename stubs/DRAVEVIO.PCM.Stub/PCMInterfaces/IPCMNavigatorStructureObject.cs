// Stand-in for the host tool (not in this repository): an object in a project structure.
namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// An object (node) in a project structure.
    /// </summary>
    public interface IPCMNavigatorStructureObject
    {
        /// <summary>
        /// Gets or sets the caption shown in the structure.
        /// </summary>
        string Caption { get; set; }

        /// <summary>
        /// Gets the host's kernel.
        /// </summary>
        IPCMKernel Kernel { get; }

        /// <summary>
        /// Gets the object's type.
        /// </summary>
        IPCMObjectType PCMObjectType { get; }

        /// <summary>
        /// Gets the object's data.
        /// </summary>
        IPCMDataStructureObject Dso { get; }

        /// <summary>
        /// Gets the objects directly under this one.
        /// </summary>
        IPCMNavigatorStructureObject[] GetAllNodesOnObject();
    }
}
