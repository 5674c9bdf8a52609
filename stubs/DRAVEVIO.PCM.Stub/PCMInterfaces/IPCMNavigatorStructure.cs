// Stand-in for the host tool (not in this repository): one structure (tree) of a project.
namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// A structure of the project: a tree of objects under a root.
    /// </summary>
    public interface IPCMNavigatorStructure
    {
        /// <summary>
        /// Gets the root object.
        /// </summary>
        IPCMNavigatorStructureObject GetRoot();

        /// <summary>
        /// Creates an object of the named type under the parent, captioned with the type name.
        /// </summary>
        IPCMNavigatorStructureObject CreateObject(IPCMNavigatorStructureObject parent, string objectTypeName);

        /// <summary>
        /// Creates an object of the named type under the parent with the given caption.
        /// </summary>
        IPCMNavigatorStructureObject CreateObject(IPCMNavigatorStructureObject parent, string objectTypeName, string caption);

        /// <summary>
        /// Deletes the object from the project.
        /// </summary>
        void DeleteObject(IPCMNavigatorStructureObject nso);

        /// <summary>
        /// Inserts an existing object under a parent of this structure.
        /// </summary>
        void InsertObject(IPCMNavigatorStructureObject nso, IPCMNavigatorStructureObject newParent);
    }
}
