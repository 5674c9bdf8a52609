// Stand-in for the host tool (not in this repository): an in-memory kernel with a data location
// folder, a navigator, installed object types with their connectivity package versions and the
// service tools "ACT" and "ParameterSetting".
using System;
using System.Collections.Generic;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.Stub
{
    /// <summary>
    /// In-memory host kernel.
    /// </summary>
    public class PCMKernel : IPCMKernel
    {
        private readonly Dictionary<string, IPCMObjectType> _objectTypes = new Dictionary<string, IPCMObjectType>();
        private readonly Dictionary<IPCMObjectType, IPCMConnPackInfo> _connPackInfos = new Dictionary<IPCMObjectType, IPCMConnPackInfo>();

        /// <summary>
        /// Initializes a new kernel with the host's own object types: the project root, a bay and the
        /// nodes of the communication structure.
        /// </summary>
        /// <param name="dataLocation">Folder of the project's data.</param>
        public PCMKernel(string dataLocation)
        {
            PCMDataLocation = dataLocation;
            ServiceTools = new Dictionary<string, object> { { "ACT", new ActTool() }, { "ParameterSetting", new ParameterSettingTool() } };
            AddObjectType(new PCMObjectType("Project", DataStructureObjectType.SystemManaged), null);
            AddObjectType(new PCMObjectType("Bay", DataStructureObjectType.Bay_100), null);
            AddObjectType(new PCMObjectType("PCM Computer Node", DataStructureObjectType.SystemManaged), null);
            AddObjectType(new PCMObjectType("IEC61850 OPC Server", DataStructureObjectType.SystemManaged), null);
            AddObjectType(new PCMObjectType("IEC61850 Subnetwork", DataStructureObjectType.Iec61850SubNetwork), null);
            Navigator = new PCMNavigator(this);
        }

        /// <see cref="IPCMKernel.PCMDataLocation"/>
        public string PCMDataLocation { get; private set; }

        /// <see cref="IPCMKernel.Navigator"/>
        public IPCMNavigator Navigator { get; private set; }

        /// <summary>
        /// Gets the service tools by name.
        /// </summary>
        public Dictionary<string, object> ServiceTools { get; private set; }

        /// <summary>
        /// Installs an object type and initializes it, as the host does when loading a plug-in.
        /// </summary>
        /// <param name="objectType">The object type.</param>
        /// <param name="connPackVersion">Version of the connectivity package it came with, or null.</param>
        public void AddObjectType(IPCMObjectType objectType, Version connPackVersion)
        {
            _objectTypes[objectType.Name] = objectType;
            if (connPackVersion != null)
            {
                _connPackInfos[objectType] = new PCMConnPackInfo(connPackVersion);
            }
            objectType.Initialize(this);
        }

        /// <see cref="IPCMKernel.GetObjectTypeDescriptorInstance"/>
        public IPCMObjectType GetObjectTypeDescriptorInstance(string objectTypeName)
        {
            IPCMObjectType objectType;
            return (objectTypeName != null && _objectTypes.TryGetValue(objectTypeName, out objectType)) ? objectType : null;
        }

        /// <see cref="IPCMKernel.GetConnPackInfo"/>
        public IPCMConnPackInfo GetConnPackInfo(IPCMObjectType objectType)
        {
            IPCMConnPackInfo info;
            if (objectType == null || !_connPackInfos.TryGetValue(objectType, out info))
            {
                throw new InvalidOperationException("No connectivity package installed the object type.");
            }
            return info;
        }

        /// <see cref="IPCMKernel.GetServiceTool"/>
        public object GetServiceTool(string serviceToolName)
        {
            object tool;
            return ServiceTools.TryGetValue(serviceToolName, out tool) ? tool : null;
        }
    }
}
