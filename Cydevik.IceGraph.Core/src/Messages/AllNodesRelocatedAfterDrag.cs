/*
 * Sent by NetworkViewModel once every dragged node has reported relocation.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Cydevik.IceGraph.Core.Messages
{
    public class AllNodesRelocatedAfterDrag : MessageBase
    {
    }
}
