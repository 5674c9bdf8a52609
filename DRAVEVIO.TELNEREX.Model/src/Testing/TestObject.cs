/*
 * Models one test case for a mapping object and runs it against an evaluation strategy. The
 * constructor records a TargetTestValue for each input connector of the object. It then walks
 * upstream connections to collect the InputTestValues a user supplies, which are outputs of form
 * objects and of test input providers. RunTest gathers the object and everything upstream of it,
 * stopping at forms, into a throwaway mapping. It feeds form values through a TestFormViewer and
 * provider values directly, evaluates, and compares actual with expected target values to set
 * TestStatus. Copy rebuilds the test for another mapping object and carries matching values
 * across.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using GalaSoft.MvvmLight;
using Cydevik.IceGraph.Core.DataModel;

namespace DRAVEVIO.TELNEREX.Model.Testing
{
    public class TestObject : ObservableObject
    {
        /// <summary>
        /// Not read here except to hand the same instance to copies made by Copy.
        /// </summary>
        private readonly ConfigurationMapping _configurationMapping;

        /// <summary>
        /// InputValues must exist before ReadDependentInputs adds to it; with a null mappingObject
        /// both readers return early, leaving TargetValues null and InputValues empty.
        /// </summary>
        public TestObject(string name, IMappingObject mappingObject, ConfigurationMapping configurationMapping)
        {
            _configurationMapping = configurationMapping;
            InputValues=new ObservableCollection<InputTestValue>();
            Name = name;
            Description = string.Empty;

            TestStatus = TestStatus.NotRun;

            MappingObject = mappingObject;

            ReadTargetInputs(mappingObject);
            ReadDependentInputs(mappingObject);
        }

        public IMappingObject MappingObject { get; private set; }

        #region Name property

        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // The property setters raise PropertyChanged only when the value actually changes,
                // so bound views are not refreshed by repeated assignments.
                if (_name == value)
                {
                    return;
                }
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        #endregion

        #region Description property
        private string _description;
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description == value)
                {
                    return;
                }
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        #endregion

        #region TestStatus property

        private TestStatus _testStatus;

        public TestStatus TestStatus
        {
            get
            {
                return _testStatus;
            }

            set
            {
                if (_testStatus == value)
                {
                    return;
                }
                _testStatus = value;
                RaisePropertyChanged(() => TestStatus);
            }
        }

        #endregion

        public TestSuite Parent { get; set; }

        #region InputValues property

        private ObservableCollection<InputTestValue> _inputValues;

        public ObservableCollection<InputTestValue> InputValues
        {
            get
            {
                return _inputValues;
            }
            set
            {
                if (_inputValues == value)
                {
                    return;
                }
                _inputValues = value;
                RaisePropertyChanged(() => InputValues);
            }
        }

        #endregion

        /// <summary>
        /// Holds one entry per input connector of MappingObject, in Inputs order; RunTest fills in
        /// their actual values and Copy carries over their expected values.
        /// </summary>
        public List<TargetTestValue> TargetValues { get; private set; }

        public void RunTest(IEvaluationStrategy evaluationStrategy)
        {
            // Only this test's chain goes into the wrapper mapping, so the evaluation context sees
            // just those objects rather than the whole mapping.
            var mapping = new Mapping.Impl.Mapping(null) {UiName = "TestWrapper"};

            var evaluateableObjets = new HashSet<IMappingObject>();

            GetMappingObjectEvaluationChain(MappingObject, evaluateableObjets);

            mapping.MappingObjects = new ObservableCollection<IMappingObject>(evaluateableObjets);

            var evaluationContext = CreateEvaluationContext(mapping);

            // Test values are written after Devaluate and before Evaluate, so Evaluate runs
            // against the values the user entered.
            evaluationStrategy.Devaluate(evaluateableObjets, evaluationContext);

            SetTestInputValues(evaluationContext);

            // The callback does nothing; actual values are read right after Evaluate returns,
            // below.
            Action completedCallback = () =>
                                           {
                                           };
            evaluationStrategy.Evaluate(evaluateableObjets, evaluationContext, completedCallback);

            foreach(TargetTestValue targetValue in TargetValues)
            {
                targetValue.UpdateActualValue();
            }

            // All is true on an empty list, so an object with no inputs passes; with three targets
            // of which two match, the status is Fail.
            TestStatus = TargetValues.All(x => x.IsMatch) ? TestStatus.Success : TestStatus.Fail;
        }

        /// <summary>
        /// Only inputs fed by form objects go to the TestFormViewer, keyed by connector; a
        /// connector listed twice would make ToDictionary throw, which ReadDependentInputs avoids
        /// by skipping connectors already present. The source device configuration gets an empty
        /// parameter list.
        /// </summary>
        private EvaluationContext CreateEvaluationContext(IMapping mapping)
        {
            var inputValues = InputValues.Where(x => x.TargetMappingObject.MappingObjectType is IFormMappingObjectType).
                ToDictionary(x => x.TargetConnector, x => x.Value);

            var testFormViewer = new TestFormViewer(inputValues);

            return new EvaluationContext(true, testFormViewer, mapping) {SourceDeviceConfiguration = new DeviceConfiguration {ParameterConfiguration = new DefaultParameterConfiguration{Parameters = new List<ConfigurationParameter>()}}};
        }

        /// <summary>
        /// Inputs whose object type is not an ITestInputProvider are skipped here; form inputs
        /// reach evaluation through the TestFormViewer built in CreateEvaluationContext.
        /// </summary>
        private void SetTestInputValues(EvaluationContext evaluationContext)
        {
            foreach (InputTestValue input in InputValues)
            {
                var testInput = input.TargetMappingObject;
                var provider = testInput.MappingObjectType as ITestInputProvider;
                if(provider != null)
                {
                    provider.SetTestValue(testInput, input.Value, evaluationContext);
                }
            }
        }

        private void ReadTargetInputs(IMappingObject mappingObject)
        {
            if(mappingObject == null)
            {
                return;
            }
            TargetValues = new List<TargetTestValue>();
            foreach (IConnector input in mappingObject.Inputs)
            {
                TargetValues.Add(new TargetTestValue(this, input));
            }
        }

        /// <summary>
        /// Walks upstream from mappingObject through every input connection. A source on a form
        /// object is recorded and the walk stops there. Otherwise the walk first recurses into the
        /// source's object, so deeper inputs are listed before nearer ones. It then records the
        /// source only if that object's type is an ITestInputProvider, and objects of other types
        /// are passed through without being listed.
        /// </summary>
        private void ReadDependentInputs(IMappingObject mappingObject)
        {
            if (mappingObject == null)
            {
                return;
            }

            foreach (IConnector input in mappingObject.Inputs)
            {
                foreach(IConnection inputConnection in input.InputConnections)
                {
                    if(inputConnection.Source == null)
                    {
                        continue;
                    }

                    // Source.Parent must be an IMappingObject; the cast throws otherwise.
                    var parentMappingObject = (IMappingObject)inputConnection.Source.Parent;

                    // Check that we don't have the same value in the list already.
                    if(InputValues.Any(x => x.TargetConnector == inputConnection.Source))
                    {
                        continue;
                    }


                    if(parentMappingObject.MappingObjectType is IFormMappingObjectType)
                    {
                        InputValues.Add(new InputTestValue(inputConnection.Source));
                    }
                    else
                    {
                        ReadDependentInputs(parentMappingObject);

                        if (parentMappingObject.MappingObjectType is ITestInputProvider)
                        {
                            // A provider that is not an InputParameter yields null and is always
                            // added; an InputParameter is added only when no listed input already
                            // belongs to an InputParameter with the same ParameterDescription.Id,
                            // so two parameter objects sharing Id 5 give one input.
                            var inputParameter = parentMappingObject.MappingObjectType as InputParameter;
                            var inputParameterValues = InputValues.Where(x => x.TargetMappingObject.MappingObjectType is InputParameter);

                            // Adding input parameters that have similar parameter description 
                            // cause problem with calculations even if the actual parameter would differ
                            if(inputParameter == null || !inputParameterValues.Any(x => ((InputParameter)x.TargetMappingObject.MappingObjectType).ParameterDescription.Id == inputParameter.ParameterDescription.Id))
                            {
                                InputValues.Add(new InputTestValue(inputConnection.Source));
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Adds mappingObject and, recursively, every object reachable upstream through its input
        /// connections to the set; a form object is added but the walk does not continue past it.
        /// </summary>
        private void GetMappingObjectEvaluationChain(IMappingObject mappingObject, HashSet<IMappingObject> targetMappingObjects)
        {
            if(mappingObject == null)
            {
                return;
            }

            if(!targetMappingObjects.Contains(mappingObject))
            {
                targetMappingObjects.Add(mappingObject);
            }

            if(mappingObject.MappingObjectType is IFormMappingObjectType)
            {
                // Form may have random string input values. We need to clear those so that
                // when we call evaluate for the form, it will get all the values through default viewer.
                foreach(IConnection connection in mappingObject.Inputs.SelectMany(input => input.InputConnections).Where(c => c.Source != null))
                {
                    connection.Source.Value = string.Empty;
                }
                return;
            }

            foreach (IConnector input in mappingObject.Inputs)
            {
                foreach (IConnection inputConnection in input.InputConnections)
                {
                    if (inputConnection.Source == null)
                    {
                        continue;
                    }

                    var parentMappingObject = (IMappingObject)inputConnection.Source.Parent;
                    GetMappingObjectEvaluationChain(parentMappingObject, targetMappingObjects);
                }
            }
        }

        /// <summary>
        /// Builds a fresh TestObject for mappingObject, whose constructor recomputes inputs and
        /// targets from that object's graph, then copies the description, the values of inputs
        /// matched by connector and every expected target value.
        /// </summary>
        public TestObject Copy(IMappingObject mappingObject)
        {
            var copy = new TestObject(Name, mappingObject, _configurationMapping);

            copy.Description = Description;

            var inValues = new List<InputTestValue>();
            // update the copy input values
            foreach (InputTestValue sourceInput in InputValues)
            {
                InputTestValue copyInput = copy.InputValues.SingleOrDefault(x => x.TargetConnector == sourceInput.TargetConnector);

                if (copyInput != null) // matching value found, update the input value
                {
                    copyInput.Value = sourceInput.Value;
                }
                else
                {
                    inValues.Add(sourceInput);
                }
            }

            foreach (TargetTestValue targetValue in TargetValues)
            {
                // mappingObject must expose the same input connectors as MappingObject: Single
                // throws when a target has no match or several.
                copy.TargetValues.Single(x => x.Connector == targetValue.Connector).ExpectedValue = targetValue.ExpectedValue;
            }

            // Inputs with no counterpart in the copy are also dropped from this test: if this test
            // has inputs A and B but the copy found only A, A's value is carried over and B is
            // removed from this InputValues.
            foreach(InputTestValue inValue in inValues)
            {
                InputValues.Remove(inValue);
                copy.InputValues.Remove(inValue);
            }

            return copy;
        }

    }
}
