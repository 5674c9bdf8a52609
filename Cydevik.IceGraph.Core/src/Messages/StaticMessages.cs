/*
 * String constants that let senders and receivers refer to the same message names without
 * repeating literals.
 */
namespace Cydevik.IceGraph.Core.Messages
{
    public static class StaticMessages
    {
        public const string GET_MAP_MESSAGE = "GetMapMessage";

        public const string GET_MAP_MANAGER_MESSAGE = "GetMapManagerMessage";

        public const string GET_CONNECTIONS_MESSAGE = "GetConnectionsMessage";

        public const string GET_NODES_MESSAGE = "GetNodesMessage";
    }
}
