// Stand-in for the host tool (not in this repository): the service tool "ACT" (application
// configuration) holding an IED's function blocks and signal connections. The connpack's code
// names no call for this; the adapter uses it.
using System;
using System.Linq;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// Function blocks and signal connections of an IED.
    /// </summary>
    public interface IPCMActTool
    {
        /// <summary>
        /// Adds a function block instance; false when the IED has that instance already.
        /// </summary>
        bool AddFunctionBlock(IPCMNavigatorStructureObject iedNso, Guid functionBlockId, string name, int instanceNumber);

        /// <summary>
        /// Tells whether the IED has the function block instance.
        /// </summary>
        bool HasFunctionBlock(IPCMNavigatorStructureObject iedNso, Guid functionBlockId, int instanceNumber);

        /// <summary>
        /// Connects or disconnects an output signal of one function block instance and an input of
        /// another.
        /// </summary>
        void SetSignalConnection(IPCMNavigatorStructureObject iedNso, Guid sourceBlockId, int sourceInstanceNumber, string sourceSignalId,
            Guid targetBlockId, int targetInstanceNumber, string targetSignalId, bool connected);

        /// <summary>
        /// Gets the IED's enabled functions (function block instances) grouped by function block.
        /// </summary>
        ILookup<string, string> GetEnabledFunctions(IPCMNavigatorStructureObject iedNso);
    }
}
