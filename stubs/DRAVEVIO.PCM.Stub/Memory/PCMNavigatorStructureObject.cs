// Stand-in for the host tool (not in this repository): an in-memory object of a structure, which
// is also its own data object.
using System.Collections.Generic;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.Stub
{
    /// <summary>
    /// In-memory structure object.
    /// </summary>
    public class PCMNavigatorStructureObject : IPCMNavigatorStructureObject, IPCMDataStructureObject
    {
        /// <summary>
        /// Initializes a new object of a type with a caption.
        /// </summary>
        public PCMNavigatorStructureObject(IPCMKernel kernel, IPCMObjectType objectType, string caption)
        {
            Kernel = kernel;
            PCMObjectType = objectType;
            Caption = caption;
            Children = new List<IPCMNavigatorStructureObject>();
        }

        /// <see cref="IPCMNavigatorStructureObject.Caption"/>
        public string Caption { get; set; }

        /// <see cref="IPCMNavigatorStructureObject.Kernel"/>
        public IPCMKernel Kernel { get; private set; }

        /// <see cref="IPCMNavigatorStructureObject.PCMObjectType"/>
        public IPCMObjectType PCMObjectType { get; private set; }

        /// <see cref="IPCMNavigatorStructureObject.Dso"/>
        public IPCMDataStructureObject Dso
        {
            get { return this; }
        }

        /// <see cref="IPCMDataStructureObject.DataStructureObjectType"/>
        public DataStructureObjectType DataStructureObjectType
        {
            get { return PCMObjectType.Type; }
        }

        /// <summary>
        /// Gets the objects under this one.
        /// </summary>
        public List<IPCMNavigatorStructureObject> Children { get; private set; }

        /// <summary>
        /// Gets or sets the order code an IED was pre-configured for.
        /// </summary>
        public string OrderCode { get; set; }

        /// <see cref="IPCMNavigatorStructureObject.GetAllNodesOnObject"/>
        public IPCMNavigatorStructureObject[] GetAllNodesOnObject()
        {
            return Children.ToArray();
        }

        /// <summary>
        /// Removes an object from anywhere under this one.
        /// </summary>
        internal void Remove(IPCMNavigatorStructureObject nso)
        {
            Children.Remove(nso);
            foreach (PCMNavigatorStructureObject child in Children)
            {
                child.Remove(nso);
            }
        }
    }
}
