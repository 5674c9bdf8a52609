using DRAVEVIO.TELNEREX.Model.Testing;

namespace DRAVEVIO.TELNEREX.Model.Mapping.Impl
{
    /// <summary>
    /// Defines the category of a evaluation message
    /// </summary>
    public enum EvaluationMessageType
    {
        /// <summary>
        /// A message produced during evaluation.
        /// </summary>
        Evaluation,
        /// <summary>
        /// A message produced by validation.
        /// </summary>
        Validation
    }
}
