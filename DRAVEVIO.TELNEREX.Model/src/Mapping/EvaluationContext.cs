using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// The data an evaluation of a mapping reads and records; every list starts empty.
    /// </summary>
    public class EvaluationContext : IEvaluationContext
    {
        private readonly IMapping _mapping;

        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationContext"/> class.
        /// </summary>
        /// <param name="isSimulation">True for a test run that must not touch a device.</param>
        /// <param name="formViewer">Shows the forms met during evaluation.</param>
        /// <param name="mapping">The mapping evaluated.</param>
        public EvaluationContext(bool isSimulation, IFormViewer formViewer, IMapping mapping)
        {
            IsSimulation = isSimulation;
            FormViewer = formViewer;
            _mapping = mapping;
            Notes = new List<EvaluationObject>();
            Warnings = new List<EvaluationObject>();
            Errors = new List<EvaluationObject>();
            OutputParameters = new Dictionary<IMappingObject, ConfigurationParameter>();
            FunctionBlockConnections = new Dictionary<IMappingObject, FunctionBlockConnection>();
            FunctionBlockInstantiations = new Dictionary<IMappingObject, FunctionBlockInstantiation>();
        }

        /// <summary>
        /// True for a test run.
        /// </summary>
        public bool IsSimulation { get; private set; }

        /// <summary>
        /// The order code of the new device.
        /// </summary>
        public OrderCode OrderCode { get; set; }

        /// <summary>
        /// Shows the forms met during evaluation.
        /// </summary>
        public IFormViewer FormViewer { get; set; }

        /// <summary>
        /// The old device's configuration.
        /// </summary>
        public IConfiguration SourceDeviceConfiguration { get; set; }

        /// <summary>
        /// Notes of the evaluation.
        /// </summary>
        public List<EvaluationObject> Notes { get; private set; }

        /// <summary>
        /// Warnings of the evaluation.
        /// </summary>
        public List<EvaluationObject> Warnings { get; private set; }

        /// <summary>
        /// Errors of the evaluation.
        /// </summary>
        public List<EvaluationObject> Errors { get; private set; }

        /// <summary>
        /// The new device's parameter values, by the mapping object giving them.
        /// </summary>
        public Dictionary<IMappingObject, ConfigurationParameter> OutputParameters { get; set; }

        /// <summary>
        /// Function block connections, by the mapping object giving them.
        /// </summary>
        public Dictionary<IMappingObject, FunctionBlockConnection> FunctionBlockConnections { get; private set; }

        /// <summary>
        /// Function block instantiations, by the mapping object giving them.
        /// </summary>
        public Dictionary<IMappingObject, FunctionBlockInstantiation> FunctionBlockInstantiations { get; private set; }

        /// <summary>
        /// Finds the mapping objects of the mapping matching the filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>The matching mapping objects.</returns>
        public IEnumerable<IMappingObject> FindMappingObjects(Func<IMappingObject, bool> filter)
        {
            return _mapping.FindMappingObjects(filter);
        }

        /// <summary>
        /// Finds the first mapping object of the mapping matching the filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>The first match, or null.</returns>
        public IMappingObject FindMappingObject(Func<IMappingObject, bool> filter)
        {
            return FindMappingObjects(filter).FirstOrDefault();
        }

        /// <summary>
        /// Removes what was recorded for the mapping object: its results and its messages.
        /// </summary>
        /// <param name="mappingObject">The mapping object.</param>
        public void ClearFor(IMappingObject mappingObject)
        {
            OutputParameters.Remove(mappingObject);
            FunctionBlockConnections.Remove(mappingObject);
            FunctionBlockInstantiations.Remove(mappingObject);
            Notes.RemoveAll(n => n.RelatedMappingObject == mappingObject);
            Warnings.RemoveAll(w => w.RelatedMappingObject == mappingObject);
            Errors.RemoveAll(e => e.RelatedMappingObject == mappingObject);
        }
    }
}
