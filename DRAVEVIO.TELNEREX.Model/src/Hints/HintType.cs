/*
 * Enumerates the kinds of hint; Location is the only kind.
 */
using Cydevik.IceGraph.Core.DataModel;

namespace DRAVEVIO.TELNEREX.Model.Hints
{
    public enum HintType
    {             
        Location
    }
}
