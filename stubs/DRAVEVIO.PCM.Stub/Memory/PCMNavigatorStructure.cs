// Stand-in for the host tool (not in this repository): an in-memory structure (tree) of objects.
using System;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.Stub
{
    /// <summary>
    /// In-memory structure under a "Project" root.
    /// </summary>
    public class PCMNavigatorStructure : IPCMNavigatorStructure
    {
        private readonly PCMNavigator _navigator;
        private readonly PCMKernel _kernel;
        private readonly PCMNavigatorStructureObject _root;

        /// <summary>
        /// Initializes a new structure with its root.
        /// </summary>
        public PCMNavigatorStructure(PCMNavigator navigator, PCMKernel kernel)
        {
            _navigator = navigator;
            _kernel = kernel;
            _root = new PCMNavigatorStructureObject(kernel, kernel.GetObjectTypeDescriptorInstance("Project"), "Project");
        }

        /// <see cref="IPCMNavigatorStructure.GetRoot"/>
        public IPCMNavigatorStructureObject GetRoot()
        {
            return _root;
        }

        /// <see cref="IPCMNavigatorStructure.CreateObject(IPCMNavigatorStructureObject,string)"/>
        public IPCMNavigatorStructureObject CreateObject(IPCMNavigatorStructureObject parent, string objectTypeName)
        {
            return CreateObject(parent, objectTypeName, objectTypeName);
        }

        /// <see cref="IPCMNavigatorStructure.CreateObject(IPCMNavigatorStructureObject,string,string)"/>
        public IPCMNavigatorStructureObject CreateObject(IPCMNavigatorStructureObject parent, string objectTypeName, string caption)
        {
            var objectType = _kernel.GetObjectTypeDescriptorInstance(objectTypeName);
            if (objectType == null)
            {
                throw new ArgumentException("Unknown object type " + objectTypeName);
            }
            var nso = new PCMNavigatorStructureObject(_kernel, objectType, caption);
            ((PCMNavigatorStructureObject)parent).Children.Add(nso);
            return nso;
        }

        /// <see cref="IPCMNavigatorStructure.DeleteObject"/>
        public void DeleteObject(IPCMNavigatorStructureObject nso)
        {
            _navigator.Remove(nso);
        }

        /// <see cref="IPCMNavigatorStructure.InsertObject"/>
        public void InsertObject(IPCMNavigatorStructureObject nso, IPCMNavigatorStructureObject newParent)
        {
            ((PCMNavigatorStructureObject)newParent).Children.Add(nso);
        }
    }
}
