// Stand-in for the host tool (not in this repository): the service tool "ACT" keeping each IED's
// function block instances and signal connections in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.Stub
{
    /// <summary>
    /// In-memory application configuration of the IEDs.
    /// </summary>
    public class ActTool : IPCMActTool
    {
        private readonly List<Tuple<IPCMNavigatorStructureObject, Guid, string, int>> _blocks =
            new List<Tuple<IPCMNavigatorStructureObject, Guid, string, int>>();

        private readonly List<Tuple<IPCMNavigatorStructureObject, string>> _connections =
            new List<Tuple<IPCMNavigatorStructureObject, string>>();

        /// <see cref="IPCMActTool.AddFunctionBlock"/>
        public bool AddFunctionBlock(IPCMNavigatorStructureObject iedNso, Guid functionBlockId, string name, int instanceNumber)
        {
            lock (_blocks)
            {
                if (HasFunctionBlock(iedNso, functionBlockId, instanceNumber))
                {
                    return false;
                }
                _blocks.Add(Tuple.Create(iedNso, functionBlockId, name, instanceNumber));
                return true;
            }
        }

        /// <see cref="IPCMActTool.HasFunctionBlock"/>
        public bool HasFunctionBlock(IPCMNavigatorStructureObject iedNso, Guid functionBlockId, int instanceNumber)
        {
            lock (_blocks)
            {
                return _blocks.Any(b => b.Item1 == iedNso && b.Item2 == functionBlockId && b.Item4 == instanceNumber);
            }
        }

        /// <see cref="IPCMActTool.SetSignalConnection"/>
        public void SetSignalConnection(IPCMNavigatorStructureObject iedNso, Guid sourceBlockId, int sourceInstanceNumber, string sourceSignalId,
            Guid targetBlockId, int targetInstanceNumber, string targetSignalId, bool connected)
        {
            var connection = Tuple.Create(iedNso, string.Format("{0}/{1}/{2} -> {3}/{4}/{5}",
                sourceBlockId, sourceInstanceNumber, sourceSignalId, targetBlockId, targetInstanceNumber, targetSignalId));
            lock (_connections)
            {
                _connections.Remove(connection);
                if (connected)
                {
                    _connections.Add(connection);
                }
            }
        }

        /// <see cref="IPCMActTool.GetEnabledFunctions"/>
        public ILookup<string, string> GetEnabledFunctions(IPCMNavigatorStructureObject iedNso)
        {
            lock (_blocks)
            {
                return _blocks.Where(b => b.Item1 == iedNso).ToLookup(b => b.Item3, b => b.Item3 + b.Item4);
            }
        }

        /// <summary>
        /// Gets the IED's connections as "block/instance/signal -> block/instance/signal".
        /// </summary>
        public List<string> GetConnections(IPCMNavigatorStructureObject iedNso)
        {
            lock (_connections)
            {
                return _connections.Where(c => c.Item1 == iedNso).Select(c => c.Item2).ToList();
            }
        }
    }
}
