// Stand-in for the host tool (not in this repository): the service tool "ParameterSetting" that
// writes an IED's parameters. The connpack's code names no call for this; the adapter uses it.
namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// Writes parameter values of an IED.
    /// </summary>
    public interface IPCMParameterTool
    {
        /// <summary>
        /// Sets a parameter of the IED; false when the IED refuses the value.
        /// </summary>
        bool SetParameterValue(IPCMNavigatorStructureObject iedNso, string parameterId, string value);
    }
}
