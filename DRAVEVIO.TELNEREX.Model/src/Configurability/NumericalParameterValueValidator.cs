using System;
using System.Collections.Generic;
using System.Globalization;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Properties;
using DRAVEVIO.TELNEREX.Model.Validation;
using DRAVEVIO.TELNEREX.Util;

namespace DRAVEVIO.TELNEREX.Model.Configurability
{
    /// <summary>
    /// Concrete class for numerical values, holds the range and the step.
    /// </summary>
    public class NumericalParameterValueValidator : IParameterValueValidator
    {
        /// <summary>
        /// Initializes a new instance of the NumericalParameterValueValidator class without a step.
        /// </summary>
        /// <param name="min">The lowest valid value.</param>
        /// <param name="max">The highest valid value.</param>
        public NumericalParameterValueValidator(decimal min, decimal max)
            : this(min, max, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the NumericalParameterValueValidator class.
        /// </summary>
        /// <param name="min">The lowest valid value.</param>
        /// <param name="max">The highest valid value.</param>
        /// <param name="step">Valid values are multiples of the step; 0 for no step.</param>
        public NumericalParameterValueValidator(decimal min, decimal max, decimal step)
        {
            MinValue = min;
            MaxValue = max;
            Step = step;
        }

        /// <summary>
        /// The lowest valid value.
        /// </summary>
        public decimal MinValue { get; private set; }

        /// <summary>
        /// The highest valid value.
        /// </summary>
        public decimal MaxValue { get; private set; }

        /// <summary>
        /// Valid values are multiples of the step; 0 when there is no step.
        /// </summary>
        public decimal Step { get; private set; }

        /// <summary>
        /// Validate that the value is a number (invariant culture) within the range and a multiple of the step.
        /// </summary>
        /// <param name="value">The potential new value for a numerical parameter.</param>
        /// <param name="otherParameterValues">Values of other parameters, if applicable - can be null.</param>
        /// <returns>Message of type <see cref="ValidationMessage"/> if the value was illegal, null otherwise.</returns>
        public ValidationMessage Validate(object value, IEnumerable<Tuple<ParameterDescription, object>> otherParameterValues)
        {
            decimal number;
            string message = null;
            if (!TELNEREXTypeConverter.TryParseDecimal(Convert.ToString(value, CultureInfo.InvariantCulture), out number))
            {
                message = Resources.text_valueNotNumeric;
            }
            else if (number < MinValue || number > MaxValue)
            {
                message = string.Format(Resources.text_valueRangeFormat, MinValue, MaxValue);
            }
            else if (Step > 0 && number % Step != 0)
            {
                message = string.Format(Resources.text_valueStepFormat, Step);
            }
            return message == null ? null : new ValidationMessage { Message = message, Level = ValidationMessageLevel.Error };
        }
    }
}
