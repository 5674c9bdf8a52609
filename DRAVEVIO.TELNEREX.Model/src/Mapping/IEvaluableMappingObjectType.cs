namespace DRAVEVIO.TELNEREX.Model.Mapping
{
    /// <summary>
    /// Describes a mapping object type that can contain evaluation behaviour
    /// </summary>
    public interface IEvaluableMappingObjectType : IMappingObjectType
    {
        /// <summary>
        /// Evaluates the specified mapping object
        /// </summary>
        /// <param name="mappingObject">The mapping object to evaluate</param>
        /// <param name="evaluationContext">The evaluation context</param>
        void Evaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext);

        /// <summary>
        /// Devaluates the specified mapping object
        /// </summary>
        /// <param name="mappingObject">The mapping object to devaluate</param>
        /// <param name="evaluationContext">The evaluation context</param>
        void Devaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext);
    }
}
