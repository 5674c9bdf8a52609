/*
 * Converts a sequence of graph objects to a string and back again.
 */
namespace Cydevik.IceGraph.Core.DataModel
{
    using System.Collections.Generic;

    public interface IGraphObjectSerializer<T> where T : IGraphObject
    {
        IEnumerable<T> DeSerialize(string data);

        string Serialize(IEnumerable<T> graphObjects);
    }
}
