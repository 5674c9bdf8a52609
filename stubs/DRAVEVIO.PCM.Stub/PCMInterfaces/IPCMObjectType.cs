// Stand-in for the host tool (not in this repository): an object type a plug-in installs.
using System.ComponentModel;
using System.Drawing;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// A type of object the user can create in the host's structures.
    /// </summary>
    public interface IPCMObjectType
    {
        /// <summary>Gets the caption.</summary>
        string Caption { get; }

        /// <summary>Gets the data servers of the type.</summary>
        string[] DataServers { get; }

        /// <summary>Gets the description.</summary>
        string Description { get; }

        /// <summary>Gets the group the type is listed in.</summary>
        string Group { get; }

        /// <summary>Gets the icon.</summary>
        Image Icon { get; }

        /// <summary>Gets the unique name.</summary>
        string Name { get; }

        /// <summary>Gets the tools of the type's objects.</summary>
        string[] ObjectTools { get; }

        /// <summary>Gets whether parents are accepted by name.</summary>
        bool ParentControlByNameEnabled { get; }

        /// <summary>Gets whether parents are accepted by type.</summary>
        bool ParentControlByTypeEnabled { get; }

        /// <summary>Gets the kind of the type's objects.</summary>
        DataStructureObjectType Type { get; }

        /// <summary>Gets whether the type is offered to the user.</summary>
        bool Visible { get; }

        /// <summary>Gets the names of the types accepted as parent in a structure.</summary>
        string[] GetAcceptedParentsByName(DataStructureType dst);

        /// <summary>Gets the kinds of objects accepted as parent in a structure.</summary>
        DataStructureObjectType[] GetAcceptedParentsByType(DataStructureType dst);

        /// <summary>Gets the member object type of an object.</summary>
        string GetMemberObjectType(IPCMNavigatorStructureObject nso);

        /// <summary>Gets the properties of an object.</summary>
        PropertyDescriptorCollection GetProperties(IPCMNavigatorStructureObject nso);

        /// <summary>Gets the verbs (commands) of an object.</summary>
        PCMVerbCollection GetVerbs(IPCMNavigatorStructureObject nso);

        /// <summary>Called once when the host loads the type.</summary>
        void Initialize(IPCMKernel kernel);
    }
}
