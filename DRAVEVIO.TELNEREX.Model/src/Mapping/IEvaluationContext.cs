using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Defines the evaluation context, which contains the data that the evaluable mapping objects needs during the evaluation process.
    /// </summary>
    public interface IEvaluationContext
    {
        /// <summary>
        /// Represents whether the evaluation is a simulation.
        /// </summary>
        bool IsSimulation { get; }

        /// <summary>
        /// The order code for evaluation.
        /// </summary>
        OrderCode OrderCode { get; set; }

        /// <summary>
        /// The form viewer for evaluation.
        /// </summary>
        IFormViewer FormViewer { get; set; }

        /// <summary>
        /// Gets or sets the source device configuration of the configurator to be modified.
        /// </summary>
        IConfiguration SourceDeviceConfiguration { get; set; }

        /// <summary>
        /// Collection of dynamic notes that occurred during evaluation
        /// </summary>
        List<EvaluationObject> Notes { get; }

        /// <summary>
        /// Collection of dynamic warnings that occurred during evaluation
        /// </summary>
        List<EvaluationObject> Warnings { get; }

        /// <summary>
        /// Collection of dynamic errors that occurred during evaluation
        /// </summary>
        List<EvaluationObject> Errors { get; }

        /// <summary>
        /// The output parameter dictionary initialized during evaluation.
        /// </summary>
        Dictionary<IMappingObject, ConfigurationParameter> OutputParameters { get; set; }

        /// <summary>
        /// Function block connection dictionary initialized during evaluation.
        /// </summary>
        Dictionary<IMappingObject, FunctionBlockConnection> FunctionBlockConnections { get; }

        /// <summary>
        /// Function block instantiation dictionary initialized during evaluation.
        /// </summary>
        Dictionary<IMappingObject, FunctionBlockInstantiation> FunctionBlockInstantiations { get; }

        /// <summary>
        /// Finds the collection of mapping objects for the specified filter
        /// </summary>
        /// <param name="filter">The filter function for filtering the mapping objects</param>
        /// <returns>The collection of mapping objects for the specified filter</returns>
        IEnumerable<IMappingObject> FindMappingObjects(Func<IMappingObject, bool> filter);

        /// <summary>
        /// Finds the mapping object for the specified filter. If there exist multiple matches, then the first is returned
        /// </summary>
        /// <param name="filter">The filter function for filtering the mapping objects</param>
        /// <returns>The first mapping object for the specified filter</returns>
        IMappingObject FindMappingObject(Func<IMappingObject, bool> filter);

        /// <summary>
        /// Clears the possible references for the specified mapping object
        /// </summary>
        /// <param name="mappingObject">The mapping object for which the references should be cleared</param>
        void ClearFor(IMappingObject mappingObject);
    }
}
