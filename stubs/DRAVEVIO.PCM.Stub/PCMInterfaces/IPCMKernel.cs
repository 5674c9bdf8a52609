// Stand-in for the host tool (not in this repository): the host's kernel as plug-ins see it.
namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// The host's kernel: project data location, navigator, object types and service tools.
    /// </summary>
    public interface IPCMKernel
    {
        /// <summary>
        /// Gets the folder of the open project's data.
        /// </summary>
        string PCMDataLocation { get; }

        /// <summary>
        /// Gets the navigator over the project's structures.
        /// </summary>
        IPCMNavigator Navigator { get; }

        /// <summary>
        /// Gets the installed object type of the given name, or null.
        /// </summary>
        IPCMObjectType GetObjectTypeDescriptorInstance(string objectTypeName);

        /// <summary>
        /// Gets the information of the connectivity package that installed an object type.
        /// </summary>
        IPCMConnPackInfo GetConnPackInfo(IPCMObjectType objectType);

        /// <summary>
        /// Gets a service tool of the host by name, or null.
        /// </summary>
        object GetServiceTool(string serviceToolName);
    }
}
