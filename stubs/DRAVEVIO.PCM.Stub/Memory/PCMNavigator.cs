// Stand-in for the host tool (not in this repository): the in-memory structures of a project.
using System.Collections.Generic;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.Stub
{
    /// <summary>
    /// In-memory navigator; each structure is made on first use.
    /// </summary>
    public class PCMNavigator : IPCMNavigator
    {
        private readonly PCMKernel _kernel;
        private readonly Dictionary<DataStructureType, PCMNavigatorStructure> _structures = new Dictionary<DataStructureType, PCMNavigatorStructure>();

        /// <summary>
        /// Initializes a new navigator of the kernel's project.
        /// </summary>
        public PCMNavigator(PCMKernel kernel)
        {
            _kernel = kernel;
        }

        /// <see cref="IPCMNavigator.GetStructure"/>
        public IPCMNavigatorStructure GetStructure(DataStructureType structureType)
        {
            PCMNavigatorStructure structure;
            if (!_structures.TryGetValue(structureType, out structure))
            {
                structure = new PCMNavigatorStructure(this, _kernel);
                _structures[structureType] = structure;
            }
            return structure;
        }

        /// <summary>
        /// Removes an object from every structure, as deleting it from the project does.
        /// </summary>
        internal void Remove(IPCMNavigatorStructureObject nso)
        {
            foreach (var structure in _structures.Values)
            {
                ((PCMNavigatorStructureObject)structure.GetRoot()).Remove(nso);
            }
        }
    }
}
