using DRAVEVIO.TELNEREX.Util;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Describes an evaluation strategy interface for evaluation automation objects
    /// </summary>
    public interface IEvaluationStrategy
    {
        /// <summary>
        /// Evaluates the specified mapping object
        /// </summary>
        /// <param name="mappingObject">The mapping object to be evaluated</param>
        /// <param name="evaluationContext">The evaluation context for the evaluation process</param>
        /// <param name="continueAction">Action to be executed when evaluation process is completed.</param>
        void Evaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext, Action continueAction);

        /// <summary>
        /// Evaluates the specified collection of mapping objects
        /// </summary>
        /// <param name="mappingObjects">The collection mapping objects</param>
        /// <param name="evaluationContext">The evaluation context for the evaluation process</param>
        /// <param name="continueAction">Action to be executed when evaluation process is completed.</param>
        void Evaluate(IEnumerable<IMappingObject> mappingObjects, IEvaluationContext evaluationContext, Action continueAction);

        /// <summary>
        /// Devaluates the specified collection of mapping objects
        /// </summary>
        /// <param name="mappingObjects">The collection mapping objects</param>
        /// <param name="evaluationContext">The evaluation context for the devaluation process</param>
        void Devaluate(IEnumerable<IMappingObject> mappingObjects, IEvaluationContext evaluationContext);

        /// <summary>
        /// Devaluates mapping object until rewindStopCondition is satisfied.
        /// </summary>
        /// <param name="rewindStopCondition">The condition to stop devaluation</param>
        /// <param name="evaluationContext">The evaluation context for the devaluation process</param>
        void RewindUntil(Func<IMappingObject, bool> rewindStopCondition, IEvaluationContext evaluationContext);

        /// <summary>
        /// Resets the evaluation strategy, which means that current evaluation object is null and evaluated objects list is clear.
        /// </summary>
        /// <param name="evaluationContext">The new evaluation context</param>
        void Reset(IEvaluationContext evaluationContext);

        /// <summary>
        /// Current object being evaluated
        /// </summary>
        IMappingObject CurrentObject { get; }

        /// <summary>
        /// List of evaluated objects while evaluating automation objects
        /// </summary>
        IList<IMappingObject> EvaluatedObjects { get; }

        /// <summary>
        /// Call to continue evaluation. 
        /// </summary>
        void ContinueEvaluation();
    }
}
