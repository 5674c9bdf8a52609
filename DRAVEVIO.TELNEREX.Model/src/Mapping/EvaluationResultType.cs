namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Defines the result type of a mapping object's evaluation
    /// </summary>
    public enum EvaluationResultType
    {
        /// <summary>
        /// The evaluation is completed and it was successful.
        /// </summary>
        Success,

        /// <summary>
        /// The evaluation has not been carried out.
        /// </summary>
        NotEvaluated,

        /// <summary>
        /// The evaluation has been carried out but it has not been successful.
        /// </summary>
        Error
    }
}
