/*
 * Evaluates the sample package end to end. A configuration holding the old device's parameter goes
 * through the mapping, and each finished result comes back through the callback given to Evaluate.
 * The package's evaluation strategy is then rewound to an earlier point and resumed. A second test
 * wires a failing probe into the graph and checks that the error is collected in the context while
 * the run still completes once.
 */
namespace DRAVEVIO.TELNEREX.Tests.Commons
{
    using System.Collections.Generic;
    using System.Linq;
    using Cydevik.IceGraph.Default.DataModel.Impl;
    using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
    using DRAVEVIO.TELNEREX.Model.Mapping;
    using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
    using Xunit;

    public class EvaluationTests
    {
        [Fact]
        public void SourceConfigurationBecomesTheNewParameterAndRewindsAndContinues()
        {
            IMappingObject source, target;
            // Sample.Package returns the package with an input-parameter node (source) connected
            // to an output-parameter node (target).
            var package = Sample.Package(out source, out target);
            var context = new EvaluationContext(false, null, package.Mapping);
            var results = new List<IConfiguration>();

            package.Evaluate(Sample.Configuration(package, "7"), context, results.Add);

            // With value "7" for the old device's P1, the single result carries one parameter,
            // described by the new device's Q1, whose value is still "7".
            var parameter = results.Single().ParameterConfiguration.Parameters.Single();
            Assert.Same(Sample.Parameter(package.NewDevice), parameter.ParameterDescription);
            Assert.Equal("7", parameter.Value);
            var strategy = package.EvaluationStrategy;
            // Rewinding until the target leaves only the source as evaluated and empties the
            // context's output parameters; ContinueEvaluation then evaluates the target again and
            // delivers a second result with the same "7".
            strategy.RewindUntil(o => o == target, context);
            Assert.Equal(new[] { source }, strategy.EvaluatedObjects);
            Assert.Empty(context.OutputParameters);
            strategy.ContinueEvaluation();
            Assert.Equal("7", results[1].ParameterConfiguration.Parameters.Single().Value);
        }

        [Fact]
        public void EvaluationErrorIsCollectedAndTheRunFinishes()
        {
            IMappingObject source, target;
            var package = Sample.Package(out source, out target);
            var probe = Sample.Add(package.Mapping, new ProbeType());
            // The probe is fed from the source's output, so the "bad" value reaches it and its
            // Evaluate throws.
            new SimpleConnection(source.Outputs.Single(), probe.Inputs.Single());
            var context = new EvaluationContext(false, null, package.Mapping);
            var finished = 0;

            package.Evaluate(Sample.Configuration(package, "bad"), context, c => finished++);

            var error = Assert.Single(context.Errors);
            Assert.Same(probe, error.RelatedMappingObject);
            Assert.Equal(EvaluationMessageType.Evaluation, error.MessageType);
            // The callback only counts completed runs; exactly one shows that the error did not
            // stop the run.
            Assert.Equal(1, finished);
        }
    }
}
