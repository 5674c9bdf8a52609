using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using DRAVEVIO.TELNEREX.Model.Configurability;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Properties;
using DRAVEVIO.TELNEREX.Util;
using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Default.DataModel.Impl;

namespace DRAVEVIO.TELNEREX.Model.Mapping.Impl
{
    /// <summary>
    /// Output device <see cref="IParameterizedMappingObjectType"/>.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Also students parts are named this way")]
    public class OutputParameter : ParameterMappingObjectType
    {
        /// <summary>
        /// Path to the icon resource that is shown in the user interface for this type.
        /// </summary>
        const string ICON_RESOURCE_PATH = "DRAVEVIO.TELNEREX.Model.Mapping.Impl.Resources.output.png";

        /// <summary>
        /// Creates a new instance of the <see cref="OutputParameter"/> class.
        /// </summary>
        /// <param name="parameterDescription">Parameter description matching with this object type.</param>
        public OutputParameter(ParameterDescription parameterDescription) : base(parameterDescription)
        {
        }

        /// <summary>
        /// Name of this mapping object type.
        /// </summary>
        public override string Name
        {
            get { return "Target parameter"; }
        }

        /// <summary>
        /// Short friendly description of this mapping object type.
        /// </summary>
        public override string Description
        {
            get { return "A parameter for the new IED, used as an output in the mapping. The resulting value will be set to the respective parameter in the PCM600 device instance"; }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="MappingObject"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "mapping is never null")]
        public override IMappingObject CreateMappingObject(IMapping parent)
        {
            var mappingObject = new MappingObject(this,parent);

            // The null check keeps creation possible for a type with no description; Evaluate
            // still throws for such an object.
            if (ParameterDescription != null)
            {
                mappingObject.UiName = ParameterDescription.FullName;
                mappingObject.Description = ParameterDescription.Description;
            }

            // Exactly one input is added; CoerceStepValue relies on this through Single(), which
            // throws if the count ever changes.
            mappingObject.Inputs.Add(new InputConnector(default(ConnectorType), "value"){ Description = "value of the parameter" });

            return mappingObject;
        }

        /// <summary>
        /// Color identifier for the type in user interface.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Is legitimized because users must manually add parameters to mapping.")]
        public override Color ColorIdentifier
        {
            get { return Color.FromRgb(204, 199, 136); }
        }

        /// <summary>
        /// Icon to use in user interface.
        /// </summary>
        public override System.Windows.Media.Imaging.BitmapImage Icon
        {
            get
            {
                return ImageResourceLoader.Load(ICON_RESOURCE_PATH);
            }
        }

        /// <summary>
        /// Evaluation method, takes the <see cref="IMappingObject.Input"/> and produces an
        /// <see cref="ConfigurationParameterValue.Value"/> of the <see cref="IMappingObject.ParameterizedMappingObjectType"/>.
        /// </summary>
        /// <param name="mappingObject">The mapping object to evaluate.</param>
        /// <param name="evaluationContext">The current evaluation context available in the <see cref="IEvaluationStrategy"/>.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "At this level we don't know the cause of error")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "mappingObject is never null")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "evaluationContext is never null")]
        public override void Evaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext)
        {
            // Evaluation cannot coerce or name an output without a description, so it fails loudly
            // instead of producing a parameter with no target.
            if(ParameterDescription == null)
            {
                throw new InvalidOperationException("The target parameter cannot be evaluated as it has no ParameterDescription defined");
            }

            // adjust input value for output parameter (that means target data capability parameter)
            // check for numeric and step value
            var valueInInvariantCultureFormat  = CoerceStepValue(mappingObject, evaluationContext);

            var parameter = new ConfigurationParameter
                                {
                                    ParameterDescription = ParameterDescription,
                                    Value = valueInInvariantCultureFormat
                                };

            // Adding one entry per mapping object; Devaluate removes it by the same key, so
            // evaluation and devaluation must be paired.
            evaluationContext.OutputParameters.Add(mappingObject, parameter);
        }

        /// <summary>
        /// Method to correct the input value as per range and step value.
        /// </summary>
        /// <param name="mappingObject">The <see cref="IMappingObject"/> to evaluate.</param>
        /// <param name="evaluationContext">The <see cref="IEvaluationContext"/> in use.</param>
        private string CoerceStepValue(IMappingObject mappingObject, IEvaluationContext evaluationContext)
        {
            // step I: read value from input
            var value = mappingObject.Inputs.Single().Value;
            // Only numeric validators carry a step and range; every other parameter passes its
            // input through unchanged.
            var numericalValidator = ParameterDescription.ValueValidator as NumericalParameterValueValidator;
            if (numericalValidator == null)
            {
                // not a numerical parameter
                return value;
            }

            decimal decimalValue;
            // step II: string to decimal conversion
            bool convertedIntoDecimal = TELNEREXTypeConverter.TryParseDecimal(value, out decimalValue);
            // Non-numeric text is passed through unchanged and left for the validator to reject.
            if (!convertedIntoDecimal)
            {
                // no decimal value, simply return value
                return value;
            }

            // step III: reading range from validator
            if (numericalValidator.Step <= 0 || decimalValue % numericalValidator.Step == 0)
            {
                // nothing to do
                return value;
            }
            
            // step IV: calculate multiple of step which is just less then the value
            var remainder = decimalValue % numericalValidator.Step;
            // Decimal remainder takes the sign of the dividend, so for negative values it is
            // shifted to be positive and the subtraction still lands on the lower multiple, e.g.
            // -0.7 with step 0.5 gives remainder -0.2, then 0.3, lower multiple -1.0.
            if (remainder < 0)
            {
                remainder += numericalValidator.Step;
            }
            // Rounding to the step's precision removes digits left by the arithmetic, e.g. value
            // 1.27 with step 0.05 gives 1.25 and upper 1.30.
            var precision = TELNEREXTypeConverter.GetPrecision(numericalValidator.Step);
            var lowerMultiple = Math.Round(decimalValue - remainder, precision);
            // step V: calculate higher multiple of step
            var higherMultiple = Math.Round(lowerMultiple + numericalValidator.Step, precision); 
            // step VI: check if higher multiple is within range
            if (higherMultiple > numericalValidator.MaxValue)
            {
                // step VII: coerce down
                string warning = string.Format(TELNEREXTypeConverter._cultureInfo, Resources.text_minStepValueCoercedDownFormat, value, mappingObject.UiName, numericalValidator.Step, numericalValidator.MaxValue, numericalValidator.MaxValue);
                
                evaluationContext.Warnings.Add(new EvaluationObject(mappingObject, EvaluationMessageType.Evaluation, warning));
                // The returned text is invariant-culture, while the warning text uses the
                // application culture.
                return numericalValidator.MaxValue.ToString(CultureInfo.InvariantCulture);
            }

            // step VIII: coerce up
            string message = string.Format(TELNEREXTypeConverter._cultureInfo, Resources.text_minStepValueCoercedUpFormat, value, mappingObject.UiName, numericalValidator.Step, higherMultiple);
            evaluationContext.Warnings.Add(new EvaluationObject(mappingObject, EvaluationMessageType.Evaluation, message));
            return higherMultiple.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Devaluation method, converts the evaluation results of a <see cref="IMappingObject"/>
        /// into all-empty values.
        /// </summary>
        /// <param name="mappingObject">The <see cref="IMappingObject"/> being devaluated</param>
        /// <param name="evaluationContext">The current <see cref="IEvaluationContext"/> available 
        /// in the <see cref="IEvaluationStrategy"/>, contains all additional references required
        /// for mapping object evaluation.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "mappingObject is never null")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "evaluationContext is never null")]
        public override void Devaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext)
        {
            // Devaluation only removes the output entry; warnings already added are left
            // untouched.
            evaluationContext.OutputParameters.Remove(mappingObject);
        }

        /// <summary>
        /// Create a copy of the <see cref="IParameterizedMappingObjectType"/> and the matching
        /// parameters of the device.
        /// </summary>
        /// <param name="targetMapping">The <see cref="ConfigurationMapping"/> the object type
        /// shall be copied to.</param>
        /// <returns>A copy of the type instance.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "targetMapping is never null")]
        public override IParameterizedMappingObjectType Copy(ConfigurationMapping targetMapping)
        {
            // The copy shares the same description instance; the target mapping is not used.
            return new OutputParameter(ParameterDescription);
        }
    }
}
