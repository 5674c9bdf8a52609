using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;

namespace DRAVEVIO.TELNEREX.Model.Configurability
{
    /// <summary>
    /// A condition on another parameter's value: the target's value compares to a value.
    /// </summary>
    public class Condition
    {
        private readonly Func<ParameterDescription, bool> _targetParameter;
        private readonly ConditionOperator _operator;
        private readonly string _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="Condition"/> class.
        /// </summary>
        /// <param name="targetParameter">Picks the parameter whose value is compared.</param>
        /// <param name="op">The comparison.</param>
        /// <param name="value">The value compared to.</param>
        public Condition(Func<ParameterDescription, bool> targetParameter, ConditionOperator op, string value)
        {
            _targetParameter = targetParameter;
            _operator = op;
            _value = value;
        }

        /// <summary>
        /// Reads an operator symbol: "!=" is NotEqual, any other symbol the default Equal.
        /// </summary>
        /// <param name="symbol">The operator symbol.</param>
        public static ConditionOperator ParseOperator(string symbol)
        {
            return symbol == "!=" ? ConditionOperator.NotEqual : ConditionOperator.Equal;
        }

        /// <summary>
        /// True if the target parameter is among the values and its value compares to this
        /// condition's value.
        /// </summary>
        /// <param name="parameterValues">Values of parameters; can be null.</param>
        public bool IsMet(IEnumerable<Tuple<ParameterDescription, object>> parameterValues)
        {
            var target = (parameterValues ?? Enumerable.Empty<Tuple<ParameterDescription, object>>()).FirstOrDefault(p => _targetParameter(p.Item1));
            if (target == null)
            {
                return false;
            }
            var isEqual = Convert.ToString(target.Item2, CultureInfo.InvariantCulture) == _value;
            return _operator == ConditionOperator.Equal ? isEqual : !isEqual;
        }
    }
}
