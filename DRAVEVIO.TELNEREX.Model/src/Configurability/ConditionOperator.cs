namespace DRAVEVIO.TELNEREX.Model.Configurability
{
    /// <summary>
    /// Comparison of a <see cref="Condition"/>.
    /// </summary>
    public enum ConditionOperator
    {
        /// <summary>
        /// The values are equal; the default operator.
        /// </summary>
        Equal,

        /// <summary>
        /// The values differ.
        /// </summary>
        NotEqual
    }
}
