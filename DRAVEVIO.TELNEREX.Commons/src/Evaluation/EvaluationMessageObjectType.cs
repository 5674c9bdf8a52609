/*
 * Severity kinds of evaluation messages: note, warning and error.
 */
namespace DRAVEVIO.TELNEREX.Commons.Evaluation
{
    public enum EvaluationMessageObjectType
    {
        Note,
        Warning,
        Error
    }
}
