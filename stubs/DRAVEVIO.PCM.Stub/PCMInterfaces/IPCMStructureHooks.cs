// Stand-in for the host tool (not in this repository): hooks the host calls on structure changes.
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// Implemented by object types that want to hear about changes to their objects.
    /// </summary>
    public interface IPCMStructureHooks
    {
        /// <summary>Called when an object's caption changes.</summary>
        void ObjectCaptionChange(IPCMNavigatorStructureObject selectedNso, string currentCaption, string newCaption);

        /// <summary>Called when an object is copied.</summary>
        void ObjectCopy(IPCMNavigatorStructureObject sourceNso, IPCMNavigatorStructureObject newParentNso, IPCMNavigatorStructureObject newNso, HookPhase phase);

        /// <summary>Called before and after an object is created.</summary>
        void ObjectCreate(IPCMNavigatorStructureObject parentNso, IPCMNavigatorStructureObject newNso, HookPhase phase);

        /// <summary>Called when an object is deleted.</summary>
        void ObjectDelete(IPCMNavigatorStructureObject parentNso, IPCMNavigatorStructureObject sentencedToDeathNso, HookPhase phase);

        /// <summary>Called when an object is inserted.</summary>
        void ObjectInsert(IPCMNavigatorStructureObject sourceNso, IPCMNavigatorStructureObject targetParentNso, IPCMNavigatorStructureObject insertNso, HookPhase phase);

        /// <summary>Called when an object is moved.</summary>
        void ObjectMove(IPCMNavigatorStructureObject toBeMovedNso, IPCMNavigatorStructureObject sourceParentNso, IPCMNavigatorStructureObject targetParentNso, HookPhase phase);

        /// <summary>Called when a property of an object changes.</summary>
        void PropertyChange(string propertyTableName, string propertyName, object oldPropertyValue, object newPropertyValue, IPCMNavigatorStructureObject selectedNso);
    }
}
