using System;
using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Properties;
using DRAVEVIO.TELNEREX.Model.Validation;

namespace DRAVEVIO.TELNEREX.Model.Configurability
{
    /// <summary>
    /// Concrete class for string type values, holds the validation criteria.
    /// </summary>
    public class StringParameterValueValidator : IParameterValueValidator
    {
        /// <summary>
        /// The length limit is fixed at construction and cannot be changed afterwards.
        /// </summary>
        private int MaxLength { get; set; }

        /// <summary>
        /// Initializes a new instance of the StringParameterValueValidator class.
        /// </summary>
        /// <param name="maxLength">Max allowed length of characters. .</param>
        public StringParameterValueValidator(int maxLength)
        {
            MaxLength = maxLength;
        }


        /// <summary>
        /// Validate the given value. Invalid characters are by default filtered from user input,
        /// effectively making this method only perform a length check, not character validation.
        /// </summary>
        /// <param name="value">The potential new value for a string type parameter.</param>
        /// <param name="otherParameterValues">Values of other parameters, if applicable - can be null.</param>
        /// <returns>Message of type <see cref="ValidationMessage"/> if the value was illegal, null otherwise.</returns>
        public ValidationMessage Validate(object value, IEnumerable<Tuple<ParameterDescription, object>> otherParameterValues)
        {
            // The value must be a string; another type throws an InvalidCastException, and null
            // throws on the length read.
            var strValue = (String)value;

            // The limit is inclusive: a string of exactly MaxLength characters is accepted.
            if (strValue.Length > MaxLength)
            {
                return new ValidationMessage
                           {
                               Message = string.Format(Resources.text_valueLengthLteFormat, MaxLength),
                               Level = ValidationMessageLevel.Error
                           };
            }
            return null;
        }
    }
}
