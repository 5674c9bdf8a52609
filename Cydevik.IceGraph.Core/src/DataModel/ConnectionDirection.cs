/*
 * Tells a connector which way an attached connection runs.
 */
namespace Cydevik.IceGraph.Core.DataModel
{
    public enum ConnectionDirection
    {
        To,
        From
    }
}
