using System;
using System.Collections.Generic;
using Cydevik.IceGraph.Core.DataModel;
namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Defines an automation mapping. An automation mapping is a graph of mapping objects, that is automation objects organized into a graph.
    /// </summary>
    [TypeMapping("AutomationMapping", typeof(Mapping.Impl.Mapping))]
    public interface IMapping : IComplexMappingObject, IGraph<IMappingObject>
    {
        /// <summary>
        /// Copies the specified collection of mapping objects into a target mapping. The copied objects are added to specified the new parent, but the parent relation is not set.
        /// </summary>
        /// <param name="mappingObjects">The collection of mapping objects to copy</param>
        /// <param name="targetMapping">The new mapping where the copied mapping objects are placed</param>
        /// <param name="newParent">The new parent for the mapping objects in the target mapping</param>
        /// <returns>The collection of copied mapping objects</returns>
        IEnumerable<IMappingObject> Copy(IEnumerable<IMappingObject> mappingObjects, ConfigurationMapping targetMapping, IMapping newParent);
        
        /// <summary>
        /// Finds the mapping object for the specified filter. If there exist multiple matches, then the first is returned.
        /// </summary>
        /// <param name="filter">The filter function for filtering the mapping objects</param>
        /// <returns>The first mapping object for the specified filter</returns>
        IMappingObject FindMappingObject(Func<IMappingObject, bool> filter);

        /// <summary>
        /// Finds the collection of mapping objects for the specified filter.
        /// </summary>
        /// <param name="filter">The filter function for filtering the mapping objects</param>
        /// <returns>The collection of mapping objects for the specified filter</returns>
        IEnumerable<IMappingObject> FindMappingObjects(Func<IMappingObject, bool> filter);
        
        /// <summary>
        /// The version of the Configurator used for saving the mapping.
        /// </summary>
        Version CreatedByVersion { get; set; }

        /// <summary>
        /// Loops through each mapping object and performs the action
        /// </summary>
        /// <param name="operation ">The function that defines the operation to perform on each mapping object</param>
        void ForEachMappingObject(Action<IMappingObject> operation);

        /// <summary>
        /// Loops through each descendant mapping object and performs the action. Does not loop through direct children.
        /// </summary>
        /// <param name="operation ">The function that defines the operation to perform on each mapping object</param>
        void ForEachDescendant(Action<IMappingObject> operation);
    }
}
