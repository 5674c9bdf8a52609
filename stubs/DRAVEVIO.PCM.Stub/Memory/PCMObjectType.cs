// Stand-in for the host tool (not in this repository): a plain object type of the host (project,
// bay, communication nodes) or of a connectivity package.
using System.ComponentModel;
using System.Drawing;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.Stub
{
    /// <summary>
    /// Plain object type with a name and a kind.
    /// </summary>
    public class PCMObjectType : IPCMObjectType
    {
        /// <summary>
        /// Initializes a new object type.
        /// </summary>
        public PCMObjectType(string name, DataStructureObjectType type)
        {
            Name = name;
            Type = type;
        }

        /// <see cref="IPCMObjectType.Name"/>
        public string Name { get; private set; }

        /// <see cref="IPCMObjectType.Type"/>
        public DataStructureObjectType Type { get; private set; }

        /// <see cref="IPCMObjectType.Caption"/>
        public string Caption
        {
            get { return Name; }
        }

        /// <see cref="IPCMObjectType.Description"/>
        public string Description
        {
            get { return Name; }
        }

        /// <see cref="IPCMObjectType.Group"/>
        public string Group
        {
            get { return string.Empty; }
        }

        /// <see cref="IPCMObjectType.DataServers"/>
        public string[] DataServers
        {
            get { return new string[0]; }
        }

        /// <see cref="IPCMObjectType.ObjectTools"/>
        public string[] ObjectTools
        {
            get { return new string[0]; }
        }

        /// <see cref="IPCMObjectType.Icon"/>
        public Image Icon
        {
            get { return null; }
        }

        /// <see cref="IPCMObjectType.ParentControlByNameEnabled"/>
        public bool ParentControlByNameEnabled
        {
            get { return false; }
        }

        /// <see cref="IPCMObjectType.ParentControlByTypeEnabled"/>
        public bool ParentControlByTypeEnabled
        {
            get { return false; }
        }

        /// <see cref="IPCMObjectType.Visible"/>
        public bool Visible
        {
            get { return true; }
        }

        /// <see cref="IPCMObjectType.GetAcceptedParentsByName"/>
        public string[] GetAcceptedParentsByName(DataStructureType dst)
        {
            return new string[0];
        }

        /// <see cref="IPCMObjectType.GetAcceptedParentsByType"/>
        public DataStructureObjectType[] GetAcceptedParentsByType(DataStructureType dst)
        {
            return new DataStructureObjectType[0];
        }

        /// <see cref="IPCMObjectType.GetMemberObjectType"/>
        public string GetMemberObjectType(IPCMNavigatorStructureObject nso)
        {
            return Name;
        }

        /// <see cref="IPCMObjectType.GetProperties"/>
        public PropertyDescriptorCollection GetProperties(IPCMNavigatorStructureObject nso)
        {
            return new PropertyDescriptorCollection(new PropertyDescriptor[0]);
        }

        /// <see cref="IPCMObjectType.GetVerbs"/>
        public PCMVerbCollection GetVerbs(IPCMNavigatorStructureObject nso)
        {
            return new PCMVerbCollection();
        }

        /// <see cref="IPCMObjectType.Initialize"/>
        public void Initialize(IPCMKernel kernel)
        {
        }
    }
}
