// Stand-in for the host tool (not in this repository): the service tool "ParameterSetting" keeping
// each IED's parameter values in memory; it refuses a missing (null) value.
using System.Collections.Generic;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.Stub
{
    /// <summary>
    /// In-memory parameter values of the IEDs.
    /// </summary>
    public class ParameterSettingTool : IPCMParameterTool
    {
        private readonly Dictionary<IPCMNavigatorStructureObject, Dictionary<string, string>> _values =
            new Dictionary<IPCMNavigatorStructureObject, Dictionary<string, string>>();

        /// <see cref="IPCMParameterTool.SetParameterValue"/>
        public bool SetParameterValue(IPCMNavigatorStructureObject iedNso, string parameterId, string value)
        {
            if (value == null)
            {
                return false;
            }
            lock (_values)
            {
                if (!_values.ContainsKey(iedNso))
                {
                    _values[iedNso] = new Dictionary<string, string>();
                }
                _values[iedNso][parameterId] = value;
            }
            return true;
        }

        /// <summary>
        /// Gets a parameter value of the IED, or null.
        /// </summary>
        public string GetParameterValue(IPCMNavigatorStructureObject iedNso, string parameterId)
        {
            lock (_values)
            {
                Dictionary<string, string> values;
                string value;
                return _values.TryGetValue(iedNso, out values) && values.TryGetValue(parameterId, out value) ? value : null;
            }
        }
    }
}
