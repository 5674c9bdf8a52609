using System;
using System.Collections.Generic;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Validation;

namespace DRAVEVIO.TELNEREX.Model.Configurability
{
    /// <summary>
    /// Checks candidate values of a parameter.
    /// </summary>
    public interface IParameterValueValidator
    {
        /// <summary>
        /// Validates a candidate value of the parameter.
        /// </summary>
        /// <param name="value">The potential new value.</param>
        /// <param name="otherParameterValues">Values of other parameters, if applicable - can be null.</param>
        /// <returns>Message of type <see cref="ValidationMessage"/> if the value was illegal, null otherwise.</returns>
        ValidationMessage Validate(object value, IEnumerable<Tuple<ParameterDescription, object>> otherParameterValues);
    }
}
