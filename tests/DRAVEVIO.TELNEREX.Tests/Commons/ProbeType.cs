/*
 * Defines a MEF-exported mapping object type for the tests, used both directly and as a plug-in
 * loaded from a copied assembly. Each object it creates has one value input "in", one value output
 * "out" and a dictionary state that starts with unit "A". Evaluate copies the input to the output,
 * or throws an EvaluationException when the input is "bad"; Devaluate clears the output.
 */
namespace DRAVEVIO.TELNEREX.Tests.Commons
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Cydevik.IceGraph.Core.DataModel;
    using Cydevik.IceGraph.Default.DataModel.Impl;
    using DRAVEVIO.TELNEREX.Model.Forms.Mapping;
    using DRAVEVIO.TELNEREX.Model.Mapping;

    /// <summary>
    /// A plug-in mapping object type for the tests: copies its input to its output, fails on
    /// "bad", keeps settings in its state.
    /// </summary>
    [Export(typeof(IMappingObjectType))]
    public class ProbeType : IEvaluableMappingObjectType, IJavascriptMappingObjectType
    {
        public string Name => "Probe";

        public string Description => "Copies its input";

        public MappingObjectTypeCategory Category => MappingObjectTypeCategory.Miscellaneous;

        public BitmapImage Icon => null;

        public Color ColorIdentifier => default(Color);

        /// <summary>
        /// The "type" name written for this object in the JSON data flow.
        /// </summary>
        public string JavascriptType => "ProbeObject";

        public IMappingObject CreateMappingObject(IMapping parent)
        {
            // State starts as a mutable dictionary, so tests can cast it and change settings.
            var mappingObject = new MappingObject(this, parent) { State = new Dictionary<string, string> { { "unit", "A" } } };
            mappingObject.Inputs.Add(new InputConnector(ConnectorType.Value, "in"));
            mappingObject.Outputs.Add(new OutputConnector(ConnectorType.Value, "out"));
            return mappingObject;
        }

        public void Dispose(IMappingObject mappingObject)
        {
        }

        public void Evaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext)
        {
            // Inputs[0] and Outputs[0] are the connectors added in CreateMappingObject.
            if (mappingObject.Inputs[0].Value == "bad")
            {
                // The exception carries the object, so the collected error can point back to it,
                // as EvaluationTests checks through RelatedMappingObject.
                throw new EvaluationException(mappingObject, "bad input");
            }
            mappingObject.Outputs[0].Value = mappingObject.Inputs[0].Value;
        }

        public void Devaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext)
        {
            // Setting the output to null clears what Evaluate wrote.
            mappingObject.Outputs[0].Value = null;
        }
    }
}
