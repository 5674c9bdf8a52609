using System;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;

namespace DRAVEVIO.TELNEREX.Commons.Evaluation
{
    /// <summary>
    /// Object containing the actual evaluation information and it's type.
    /// </summary>
    public class EvaluationMessageObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationMessageObject"/> class.
        /// </summary>
        /// <param name="evaluationObject">Evaluation object.</param>
        /// <param name="type">Evaluation type.</param>
        public EvaluationMessageObject(EvaluationObject evaluationObject, EvaluationMessageObjectType type)
        {
            Type = type;
            // Both values are fixed at construction; the private setters keep the message from
            // changing afterwards.
            EvaluationObject = evaluationObject;
        }

        /// <summary>
        /// Gets the evaluation object.
        /// </summary>
        public EvaluationObject EvaluationObject { get; private set; }
        /// <summary>
        /// Gets the type.
        /// </summary>
        public EvaluationMessageObjectType Type { get; private set; }
    }
}
