using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Properties;
using DRAVEVIO.TELNEREX.Model.Validation;

namespace DRAVEVIO.TELNEREX.Model.Configurability
{
    /// <summary>
    /// Concrete class for single choice type values, holds the validation criteria.
    /// </summary>
    public class SingleChoiceParameterValueValidator : IParameterValueValidator
    {
        private IEnumerable<string> Values { get; set; }

        /// <summary>
        /// Initializes a new instance of the SingleChoiceParameterValueValidator class.
        /// </summary>
        /// <param name="values">Collection of valid values.</param>
        public SingleChoiceParameterValueValidator(IEnumerable<string> values)
        {
            Values = values;
        }

        /// <summary>
        /// Validate the given value against the collection of available values.
        /// </summary>
        /// <param name="value">The potential new value for a single choice type parameter.</param>
        /// <param name="otherParameterValues">Values of other parameters, if applicable - can be null.</param>
        /// <returns>Message of type <see cref="ValidationMessage"/> if the value was illegal, null otherwise.</returns>
        public ValidationMessage Validate(object value, IEnumerable<Tuple<ParameterDescription, object>> otherParameterValues)
        {
            // The list of allowed values is built on every call, even when the value is valid.
            var availableValues = string.Join(", ", Values);

            // The value must be a string and must match one of the allowed values exactly, case
            // included; another type throws an InvalidCastException.
            if (!Values.Contains((String)value))
            {
                return new ValidationMessage
                {
                    Message = string.Format(Resources.text_availableValuesFormat, availableValues),
                    Level = ValidationMessageLevel.Error
                };
            }
            return null;
        }
    }
}
