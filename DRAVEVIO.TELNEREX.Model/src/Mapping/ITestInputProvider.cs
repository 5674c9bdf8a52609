namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Interface for mapping object types supporting to execute tests.
    /// Mainly used for parameter types
    /// </summary>
    public interface ITestInputProvider
    {
        /// <summary>
        /// Set test values for testing own mapping including generic parameters with constraints
        /// </summary>
        /// <param name="mappingObject">The mapping tester object.</param>
        /// <param name="value">The new test value.</param>
        /// <param name="evaluationContext">The evaluation context</param>
        void SetTestValue(IMappingObject mappingObject, string value, IEvaluationContext evaluationContext);
    }
}
