using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Properties;
using DRAVEVIO.TELNEREX.Util;
using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Default.DataModel.Impl;

namespace DRAVEVIO.TELNEREX.Model.Mapping.Impl
{
    /// <summary>
    /// Input device <see cref="IParameterizedMappingObjectType"/>: a parameter of the old device,
    /// whose value is read from the source configuration.
    /// </summary>
    public class InputParameter : ParameterMappingObjectType, ITestInputProvider
    {
        /// <summary>
        /// Path to the icon resource that is shown in the user interface for this type.
        /// </summary>
        const string ICON_RESOURCE_PATH = "DRAVEVIO.TELNEREX.Model.Mapping.Impl.Resources.input.png";

        /// <summary>
        /// Creates a new instance of the <see cref="InputParameter"/> class.
        /// </summary>
        /// <param name="parameterDescription">Parameter description matching with this object type.</param>
        public InputParameter(ParameterDescription parameterDescription) : base(parameterDescription)
        {
        }

        /// <summary>
        /// Name of this mapping object type.
        /// </summary>
        public override string Name
        {
            get { return "Source parameter"; }
        }

        /// <summary>
        /// Short friendly description of this mapping object type.
        /// </summary>
        public override string Description
        {
            get { return "A parameter of the old IED, used as an input in the mapping. Its value is read from the old IED's configuration"; }
        }

        /// <summary>
        /// Color identifier for the type in user interface.
        /// </summary>
        public override Color ColorIdentifier
        {
            get { return Color.FromRgb(136, 176, 204); }
        }

        /// <summary>
        /// Icon to use in user interface.
        /// </summary>
        public override BitmapImage Icon
        {
            get { return ImageResourceLoader.Load(ICON_RESOURCE_PATH); }
        }

        /// <summary>
        /// Creates a mapping object with one output, "value".
        /// </summary>
        public override IMappingObject CreateMappingObject(IMapping parent)
        {
            var mappingObject = new MappingObject(this, parent);
            if (ParameterDescription != null)
            {
                mappingObject.UiName = ParameterDescription.FullName;
                mappingObject.Description = ParameterDescription.Description;
            }
            mappingObject.Outputs.Add(new OutputConnector(default(ConnectorType), "value") { Description = "value of the parameter" });
            return mappingObject;
        }

        /// <summary>
        /// Sets the output to the parameter's value in the source configuration.
        /// </summary>
        /// <param name="mappingObject">The mapping object to evaluate.</param>
        /// <param name="evaluationContext">The current evaluation context.</param>
        public override void Evaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext)
        {
            var parameter = evaluationContext.SourceDeviceConfiguration.ParameterConfiguration.Parameters
                .FirstOrDefault(p => p.ParameterDescription.Identifier == ParameterDescription.Identifier);
            if (parameter == null)
            {
                throw new EvaluationException(mappingObject, string.Format(Resources.text_sourceParameterMissingFormat, ParameterDescription.Identifier));
            }
            mappingObject.Outputs.Single().Value = parameter.Value;
        }

        /// <summary>
        /// Clears the output.
        /// </summary>
        /// <param name="mappingObject">The mapping object being devaluated.</param>
        /// <param name="evaluationContext">The current evaluation context.</param>
        public override void Devaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext)
        {
            mappingObject.Outputs.Single().Value = null;
        }

        /// <summary>
        /// Puts the test value into the source configuration, replacing the parameter's value there.
        /// </summary>
        /// <param name="mappingObject">The mapping object tested.</param>
        /// <param name="value">The test value.</param>
        /// <param name="evaluationContext">The evaluation context of the test.</param>
        public void SetTestValue(IMappingObject mappingObject, string value, IEvaluationContext evaluationContext)
        {
            var configuration = evaluationContext.SourceDeviceConfiguration.ParameterConfiguration;
            configuration.Parameters = configuration.Parameters
                .Where(p => p.ParameterDescription.Identifier != ParameterDescription.Identifier)
                .Concat(new[] { new ConfigurationParameter { ParameterDescription = ParameterDescription, Value = value } })
                .ToList();
        }

        /// <summary>
        /// Create a copy of the type for the same parameter description.
        /// </summary>
        /// <param name="targetMapping">The <see cref="ConfigurationMapping"/> the object type shall be copied to.</param>
        /// <returns>A copy of the type instance.</returns>
        public override IParameterizedMappingObjectType Copy(ConfigurationMapping targetMapping)
        {
            return new InputParameter(ParameterDescription);
        }
    }
}
