// Stand-in for the host tool (not in this repository): the end of a pre-configuration.
using System;

namespace DRAVEVIO.PCM.ConnPackInterfaces.Services
{
    /// <summary>
    /// Arguments of <see cref="IPreconfigurationDispatcher.PreconfigurationCompleted"/>.
    /// </summary>
    public class PreconfigurationResultEventArg : EventArgs
    {
    }
}
