/*
 * Tests of the mapping graph; xUnit builds a new instance for each test, so each test starts from
 * a fresh fixture. The fixture is a root mapping holding input parameter VOL, wired to output
 * parameter U, whose validator allows 0 to 10 in steps of 0.5. The tests cover value flow and
 * dirty tracking, and Copy (fresh ids, links kept only inside the copied set) against Clone (ids
 * kept). They also cover parent links of nested mappings, a test run over a dangling connection,
 * an XML default, lookup order and evaluation from a source configuration.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Cydevik.IceGraph.Core.DataModel;
using Cydevik.IceGraph.Default.DataModel.Impl;
using DRAVEVIO.TELNEREX.Commons.Evaluation;
using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Connectors.Output;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability;
using DRAVEVIO.TELNEREX.Model.Configurability.Capability;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
using DRAVEVIO.TELNEREX.Model.Testing;
using Xunit;
using MappingImpl = DRAVEVIO.TELNEREX.Model.Mapping.Impl.Mapping;

namespace DRAVEVIO.TELNEREX.Tests.Model
{
    public class MappingTests
    {
        private readonly MappingImpl _mapping = new MappingImpl(null);
        private readonly IMappingObject _input;
        private readonly IMappingObject _output;

        public MappingTests()
        {
            _input = new InputParameter(new ParameterDescription { Identifier = "VOL", FullName = "Old - Voltage" }).CreateMappingObject(_mapping);
            _output = new OutputParameter(new ParameterDescription { Identifier = "U", FullName = "New - Voltage", ValueValidator = new NumericalParameterValueValidator(0, 10, 0.5m) }).CreateMappingObject(_mapping);
            _mapping.MappingObjects.Add(_input);
            _mapping.MappingObjects.Add(_output);
            // The connection object is not kept. The tests rely on its constructor attaching it to
            // both connectors, as the later assertions on InputConnections and OutputConnections
            // show.
            new SimpleConnection(_input.Outputs.Single(), _output.Inputs.Single());
        }

        [Fact]
        public void ConnectedParametersCarryValuesAndMarkTheMappingDirty()
        {
            var changes = 0;
            // IsDirty is cleared first, so the dirty state checked below can come only from the
            // rename and the value change. The test expects those two edits to raise Changed
            // exactly once.
            _mapping.IsDirty = false;
            _mapping.Changed += (s, e) => changes++;

            _input.UiName = "renamed";
            // A value set on the input's output connector reaches the output parameter's input
            // through the connection.
            _input.Outputs.Single().Value = "5";

            Assert.Same(_input, _input.Outputs.Single().Parent);
            Assert.Same(_mapping, _input.Parent);
            Assert.Equal("5", _output.Inputs.Single().Value);
            Assert.True(_mapping.IsDirty);
            Assert.True(_input.IsDirty);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void CopyGivesNewIdsAndRebuildsConnectionsInsideTheCopiedSet()
        {
            var target = new MappingImpl(null);
            // The copy's UiName comes out as the full name "Old - Voltage". The original keeps its
            // single outgoing connection, so copying adds links between the copies without moving
            // the existing link.
            var copies = _mapping.Copy(new[] { _input, _output }, null, target).ToList();
            var inputCopy = copies.Single(c => c.MappingObjectType is InputParameter);
            var outputCopy = copies.Single(c => c.MappingObjectType is OutputParameter);

            Assert.DoesNotContain(copies, c => c.Id == _input.Id || c.Id == _output.Id);
            Assert.NotSame(_input.MappingObjectType, inputCopy.MappingObjectType);
            Assert.Equal("Old - Voltage", inputCopy.UiName);
            Assert.Same(target, inputCopy.Parent);
            Assert.Same(inputCopy.Outputs.Single(), outputCopy.Inputs.Single().InputConnections.Single().Source);
            Assert.Single(_input.Outputs.Single().OutputConnections);

            // Copied alone, the output loses its incoming link, because its source lies outside
            // the copied set.
            var alone = _mapping.Copy(new[] { _output }, null, target).Single();
            Assert.Empty(alone.Inputs.Single().InputConnections);
        }

        [Fact]
        public void CloneKeepsObjectAndConnectorIds()
        {
            // Unlike Copy, Clone keeps the ids of the mapping, its objects and its connectors,
            // while parents and connection ends point into the clone.
            var clone = (MappingImpl)_mapping.Clone(null, null);
            var inputClone = clone.MappingObjects.Single(c => c.MappingObjectType is InputParameter);
            var outputClone = clone.MappingObjects.Single(c => c.MappingObjectType is OutputParameter);

            Assert.Equal(_mapping.Id, clone.Id);
            Assert.Equal(_input.Id, inputClone.Id);
            Assert.Equal(_output.Inputs.Single().Id, outputClone.Inputs.Single().Id);
            Assert.Same(clone, inputClone.Parent);
            Assert.Same(inputClone.Outputs.Single(), outputClone.Inputs.Single().InputConnections.Single().Source);
        }

        [Fact]
        public void CopyAndCloneOfANestedMappingKeepTheirParentLinks()
        {
            _mapping.MappingObjects.Add(new MappingImpl(_mapping));

            foreach (var copy in new[] { _mapping.Copy(null, null), _mapping.Clone(null, null) })
            {
                // For both Copy and Clone, the nested mapping's parent must be the new copy, not
                // _mapping.
                Assert.Same(copy, ((MappingImpl)copy).MappingObjects.OfType<MappingImpl>().Single().Parent);
            }
        }

        [Fact]
        public void TestRunGoesPastAFormInputWhoseConnectionLostItsSource()
        {
            var form = new Form { Name = "Asks", DataFlow = new MappingImpl(null) };
            form.DataFlow.MappingObjects.Add(new OutputConnectorJavascriptType().CreateMappingObject(form.DataFlow));
            var node = new FormMappingObjectType(form).CreateMappingObject(_mapping);
            node.Inputs.Add(new InputConnector(default(ConnectorType), "in"));
            // Clearing Source after construction leaves the form node with an input connection
            // that has no source, and the run must still reach Success.
            new SimpleConnection(_input.Outputs.Single(), node.Inputs.Single()).Source = null;
            var asked = new OutputParameter(new ParameterDescription { Identifier = "F" }).CreateMappingObject(_mapping);
            new SimpleConnection(node.Outputs.Single(), asked.Inputs.Single());
            var test = new TestObject("form", asked, null);
            test.TargetValues.Single().ExpectedValue = "{null}";

            test.RunTest(new AsyncEvaluationStrategy());

            Assert.Equal(TestStatus.Success, test.TestStatus);
        }

        [Fact]
        public void FunctionBlockInstantiationMakesOneInstanceUnlessToldOtherwise()
        {
            var serializer = new XmlSerializer(typeof(FunctionBlockInstantiation));
            var text = new StringWriter();
            // The value 1 equals the default, and after serializing it and reading it back the
            // result must still be 1, the same as for a freshly constructed object.
            serializer.Serialize(text, new FunctionBlockInstantiation { InstanceNumber = 1 });

            Assert.Equal(1, new FunctionBlockInstantiation().InstanceNumber);
            Assert.Equal(1, ((FunctionBlockInstantiation)serializer.Deserialize(new StringReader(text.ToString()))).InstanceNumber);
        }

        [Fact]
        public void FindMappingObjectReturnsTheFirstOfSeveralMatches()
        {
            // Both parameters match ParameterMappingObjectType. _input wins because it was added
            // to MappingObjects first, and the evaluation context searches the same mapping with
            // the same result.
            Assert.Same(_input, _mapping.FindMappingObject(m => m.MappingObjectType is ParameterMappingObjectType));
            Assert.Same(_input, new EvaluationContext(false, null, _mapping).FindMappingObject(m => m.MappingObjectType is ParameterMappingObjectType));
        }

        [Fact]
        public void ParametersEvaluateFromTheSourceConfigurationToCoercedOutputs()
        {
            var context = new EvaluationContext(true, null, _mapping)
            {
                SourceDeviceConfiguration = new DeviceConfiguration { ParameterConfiguration = new DefaultParameterConfiguration { Parameters = new List<ConfigurationParameter>() } }
            };
            var input = (InputParameter)_input.MappingObjectType;
            var output = (IEvaluableMappingObjectType)_output.MappingObjectType;

            // The source configuration starts with no parameters, so evaluating the input before
            // any test value is set throws.
            Assert.Throws<EvaluationException>(() => input.Evaluate(_input, context));

            input.SetTestValue(_input, "1", context);
            // The second test value replaces the first rather than adding an entry, so the
            // configuration ends up holding one parameter with "2.3".
            input.SetTestValue(_input, "2.3", context);
            input.Evaluate(_input, context);
            // The output validator's step is 0.5: 2.3 / 0.5 = 4.6, which rounds to 5 steps and
            // gives "2.5". The coercion is reported as a warning that names the original 2.3.
            output.Evaluate(_output, context);

            Assert.Equal("2.3", context.SourceDeviceConfiguration.ParameterConfiguration.Parameters.Single().Value);
            Assert.Equal("2.5", context.OutputParameters[_output].Value);
            Assert.Equal("U", context.OutputParameters[_output].ParameterDescription.Identifier);
            Assert.Contains("2.3", context.Warnings.Single().Message);

            // ClearFor drops the output's result and its warning, and Devaluate clears the value
            // that the input pushed through the connection.
            context.ClearFor(_output);
            input.Devaluate(_input, context);

            Assert.Empty(context.OutputParameters);
            Assert.Empty(context.Warnings);
            Assert.Null(_output.Inputs.Single().Value);
        }
    }
}
