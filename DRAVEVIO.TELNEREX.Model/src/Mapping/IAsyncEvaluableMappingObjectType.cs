using System;

namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Describes a mapping object type that can contain evaluation behaviour
    /// </summary>
    public interface IAsyncEvaluableMappingObjectType
    {
        /// <summary>
        /// Evaluates the specified mapping object
        /// </summary>
        /// <param name="mappingObject">The mapping object to evaluate</param>
        /// <param name="evaluationContext">The evaluation context</param>
        /// <param name="continueAction">The action to continue evaluation after asynchronously executed work has finished.</param>
        void Evaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext, Action continueAction);

        /// <summary>
        /// Devaluates the specified mapping object
        /// </summary>
        /// <param name="mappingObject">The mapping object to devaluate</param>
        /// <param name="evaluationContext">The evaluation context</param>
        /// <param name="continueAction">The action to continue evaluation after asynchronously executed work has finished.</param>
        void Devaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext, Action continueAction);
    }
}
