using DRAVEVIO.TELNEREX.Model.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;

namespace DRAVEVIO.TELNEREX.Commons.Evaluation
{
    public class AsyncEvaluationStrategy : IEvaluationStrategy
    {
        #region Fields

        private Action _evaluationFinishedAction;
        private IEvaluationContext _evaluationContext;

        #endregion

        #region IEvaluationStrategy Members

        /// <summary>
        /// Current evaluation step.
        /// </summary>
        public IMappingObject CurrentObject { get; private set; }
        
        /// <summary>
        /// Objects which are already evaluated.
        /// </summary>
        public IList<IMappingObject> EvaluatedObjects { get; private set; }

        
        private IEnumerable<IMappingObject> MappingObjects { get; set; }        

        /// <summary>
        /// Evaluate mapping object and all its inputs.
        /// </summary>
        /// <param name="mappingObject">Mapping object to evaluate.</param>
        /// <param name="evaluationContext">Evaluation context.</param>
        public void Evaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext, Action continueAction)
        {
            Evaluate(new List<IMappingObject> { mappingObject }, evaluationContext, continueAction);
        }

        /// <summary>
        /// Evaluate mapping objects and their inputs.
        /// </summary>
        /// <param name="mappingObjects">Mapping objects to evaluate.</param>
        /// <param name="evaluationContext">Evaluation context.</param>
        public void Evaluate(IEnumerable<IMappingObject> mappingObjects, IEvaluationContext evaluationContext, Action evaluationFinishedAction)
        {
            // These are kept so ContinueEvaluation() can resume after an asynchronous step
            // finishes.
            _evaluationFinishedAction = evaluationFinishedAction;
            _evaluationContext = evaluationContext;

            // Results from earlier runs are cleared first, so inputs that were already set do not
            // make an object look ready.
            Devaluate(mappingObjects, evaluationContext);

            EvaluatedObjects = new List<IMappingObject>();
            // Complex objects are expanded into their leaf objects; only leaves are ever
            // evaluated.
            MappingObjects = Flatten(mappingObjects);
            ContinueEvaluation(_evaluationContext, _evaluationFinishedAction);
        }

        public void ContinueEvaluation()
        {
            ContinueEvaluation(_evaluationContext, _evaluationFinishedAction);
        }

        private void ContinueEvaluation(IEvaluationContext evaluationContext, Action continueAction)
        {
            var next = GetNext();

            if (next != null)
            {
                DoEvaluate(next, evaluationContext, continueAction);
            }
            else
            {
                // The finished callback runs once no remaining object has all its inputs set.
                // Objects whose inputs never get values stay unevaluated without any error.
                continueAction();
            }
        }

        private void DoEvaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext, Action continueAction)
        {
            CurrentObject = mappingObject;

            // Each finished object is recorded before the next is chosen, so GetNext never picks
            // it again. Errors thrown after that belong to later steps, not to this object.
            var finished = false;
            Action finishEvaluationAction = () =>
            {
                finished = true;
                EvaluatedObjects.Add(mappingObject);
                ContinueEvaluation(evaluationContext, continueAction);
            };

            try
            {
                if (mappingObject.MappingObjectType is IAsyncEvaluableMappingObjectType)
                {
                    var evaluableType = mappingObject.MappingObjectType as IAsyncEvaluableMappingObjectType;
                    // The async type must call finishEvaluationAction itself; until it does,
                    // evaluation stays paused on this object.
                    evaluableType.Evaluate(mappingObject, evaluationContext, finishEvaluationAction);
                }
                else if (mappingObject.MappingObjectType is IEvaluableMappingObjectType)
                {
                    var evaluableType = mappingObject.MappingObjectType as IEvaluableMappingObjectType;
                    evaluableType.Evaluate(mappingObject, evaluationContext);

                    finishEvaluationAction();
                }
                else
                {
                    finishEvaluationAction();
                }
            }
            catch (EvaluationException e) when (!finished)
            {
                evaluationContext.Errors.Add(new EvaluationObject(mappingObject, EvaluationMessageType.Evaluation, e.Message));
                finishEvaluationAction();
            }
            catch (ArgumentException e) when (!finished)
            {
                evaluationContext.Errors.Add(new EvaluationObject(mappingObject, EvaluationMessageType.Evaluation, e.Message));
                finishEvaluationAction();
            }
        }

        private IMappingObject GetNext()
        {
            // Objects are taken in flattened order, choosing the first that has all inputs set and
            // has not been evaluated yet. An object with no inputs is ready at once.
            return MappingObjects.FirstOrDefault(m =>
                m.Inputs.All(i => i.Value != null)
                && !EvaluatedObjects.Contains(m));
        }

        /// <summary>
        /// Devaluate mapping objects. Clears all values associated with the mapping objects
        /// from the evaluation context.
        /// </summary>
        /// <param name="mappingObjects">Mapping objects to devaluate.</param>
        /// <param name="evaluationContext">Evaluation context.</param>
        public void Devaluate(IEnumerable<IMappingObject> mappingObjects, IEvaluationContext evaluationContext)
        {
            var flattenedObjects = Flatten(mappingObjects);
            foreach (var mappingObject in flattenedObjects)
            {
                DoDevaluate(mappingObject, evaluationContext, () => { });
            }
        }

        /// <summary>
        /// Devaluate mapping objects in reverse order. The process will rwind until the first mapping object meets the condition
        /// defined by the rewindStopCondition. Clears all values associated with the mapping objects from the evaluation context.
        /// </summary>
        /// <param name="rewindStopCondition">Condition that when met the rewinding will stop.</param>
        /// <param name="evaluationContext">Evaluation context.</param>
        public void RewindUntil(Func<IMappingObject, bool> rewindStopCondition, IEvaluationContext evaluationContext)
        {
            DevaluatePreviousUntil(rewindStopCondition, evaluationContext);
        }

        /// <summary>
        /// Resets the evaluation progress by clearin all evaluation esults and devaluating all values that have
        /// been evaluated.
        /// </summary>
        public void Reset(IEvaluationContext evaluationContext)
        {
            // The stop condition is never met, so every evaluated object is devaluated, last
            // first.
            DevaluatePreviousUntil(m => false, evaluationContext);
        }

        private void DevaluatePreviousUntil(Func<IMappingObject, bool> rewindStopCondition, IEvaluationContext evaluationContext)
        {
            var current = EvaluatedObjects.LastOrDefault();
            var stopConditionMatch = false;

            Action continueAction = () => { };

            // When nothing is left to rewind, no object is current any more, so the caller sees
            // that the start was reached.
            if (current == null)
            {
                CurrentObject = null;
                return;
            }

            // The object that meets the stop condition is still devaluated; rewinding stops after
            // it.
            stopConditionMatch = rewindStopCondition(current);

            if (!stopConditionMatch)
            {
                continueAction = () => DevaluatePreviousUntil(rewindStopCondition, evaluationContext);
            }

            // The object is removed before devaluation so the recursive call sees the previous one
            // as the last entry.
            EvaluatedObjects.Remove(current);
            DoDevaluate(current, evaluationContext, continueAction);
        }

        private void DoDevaluate(IMappingObject mappingObject, IEvaluationContext evaluationContext, Action continueAction)
        {
            CurrentObject = mappingObject;

            // Context values for the object are cleared before its type's own devaluation runs.
            evaluationContext.ClearFor(mappingObject);

            var evaluableType = mappingObject.MappingObjectType as IAsyncEvaluableMappingObjectType;
            if (evaluableType != null)
            {
                // An async type must call continueAction for rewinding to go on to the earlier
                // object.
                evaluableType.Devaluate(mappingObject, evaluationContext, continueAction);
            }
            else if (mappingObject.MappingObjectType is IEvaluableMappingObjectType)
            {
              (mappingObject.MappingObjectType as IEvaluableMappingObjectType).Devaluate(mappingObject, evaluationContext);
                continueAction();
            }
            else
            {
                continueAction();
            }
        }

        IEnumerable<IMappingObject> Flatten(IEnumerable<IMappingObject> mappingObjects)
        {
            var flattenedObjects = new List<IMappingObject>();

            foreach (var mappingObject in mappingObjects)
            {
                if(mappingObject is IComplexMappingObject)
                {
                    flattenedObjects.AddRange(Flatten((mappingObject as IComplexMappingObject).MappingObjects));
                }
                else 
                {
                    flattenedObjects.Add(mappingObject);
                }
            }

            return flattenedObjects;
        }

        #endregion
    }
}
