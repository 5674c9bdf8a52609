using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Validation;

namespace DRAVEVIO.TELNEREX.Model.Configurability
{
    /// <summary>
    /// Validates with the validator of the first case whose condition on other parameters holds.
    /// </summary>
    public class CaseParameterValueValidator : IParameterValueValidator
    {
        private readonly List<Tuple<Condition, IParameterValueValidator>> _cases = new List<Tuple<Condition, IParameterValueValidator>>();

        /// <summary>
        /// Adds a case; cases are tried in the order they were added.
        /// </summary>
        /// <param name="condition">The condition on other parameters' values.</param>
        /// <param name="validator">The validator used while the condition holds.</param>
        public void AddCase(Condition condition, IParameterValueValidator validator)
        {
            _cases.Add(Tuple.Create(condition, validator));
        }

        /// <summary>
        /// Validates the value with the first case whose condition holds; valid when none holds.
        /// </summary>
        /// <param name="value">The potential new value.</param>
        /// <param name="otherParameterValues">Values of other parameters, if applicable - can be null.</param>
        /// <returns>Message of type <see cref="ValidationMessage"/> if the value was illegal, null otherwise.</returns>
        public ValidationMessage Validate(object value, IEnumerable<Tuple<ParameterDescription, object>> otherParameterValues)
        {
            var match = _cases.FirstOrDefault(c => c.Item1.IsMet(otherParameterValues));
            return match == null ? null : match.Item2.Validate(value, otherParameterValues);
        }
    }
}
