// Stand-in for the host tool (not in this repository): the commands an object offers.
using System.Collections.ObjectModel;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    /// <summary>
    /// The verbs (commands) an object offers in the host's menus.
    /// </summary>
    public class PCMVerbCollection : Collection<string>
    {
    }
}
