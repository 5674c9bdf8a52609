/*
 * Classifies a connector as carrying either a value or an event.
 */
namespace Cydevik.IceGraph.Core.DataModel
{
    public enum ConnectorType
    {
        Value,
        Event
    }
}
