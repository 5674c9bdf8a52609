/*
 * Runs tests attached to the sample package's target node and checks their outcomes, their report
 * and their serialization. Sample.Test sets each test object's input and expected values. RunTests
 * or RunTest evaluates the package with an AsyncEvaluationStrategy and sets each TestStatus. The
 * report generator fills a template's placeholders from the package and its suites. TestSerializer
 * writes suites to a stream and attaches them again to the matching nodes of a package. A third
 * test places a form node in the mapping and checks that the form's data flow receives the value.
 */
namespace DRAVEVIO.TELNEREX.Tests.Commons
{
    using System.IO;
    using System.Linq;
    using Cydevik.IceGraph.Default.DataModel.Impl;
    using DRAVEVIO.TELNEREX.Commons.Evaluation;
    using DRAVEVIO.TELNEREX.Commons.Reporting.Test;
    using DRAVEVIO.TELNEREX.Commons.Testing;
    using DRAVEVIO.TELNEREX.JavascriptTypeLibrary.Connectors.Output;
    using DRAVEVIO.TELNEREX.Model;
    using DRAVEVIO.TELNEREX.Model.Mapping;
    using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
    using DRAVEVIO.TELNEREX.Model.Testing;
    using Xunit;
    using MappingImpl = DRAVEVIO.TELNEREX.Model.Mapping.Impl.Mapping;

    public class TestingTests
    {
        [Fact]
        public void TestSuiteRunsThroughTestObjectAndGoesIntoTheReport()
        {
            IMappingObject source, target;
            var package = Sample.Package(out source, out target);
            // The suite and the target node refer to each other.
            var suite = new TestSuite { Name = "Q1 suite", MappingObject = target };
            target.TestSuite = suite;
            // Input "5" against expected "5.0" is expected to pass, so the comparison is not a
            // plain string match; "6" must fail.
            suite.AddTest(Sample.Test("pass", target, package, "5", "5.0"));
            suite.AddTest(Sample.Test("fail", target, package, "5", "6"));

            suite.RunTests(new AsyncEvaluationStrategy());

            Assert.Equal(TestStatus.Success, suite.Tests[0].TestStatus);
            Assert.Equal(TestStatus.Fail, suite.Tests[1].TestStatus);
            var template = Path.Combine(Sample.TempDirectory(), "template.htm");
            // The template holds only the four placeholders, separated by pipes, so the output can
            // be checked by its prefix.
            File.WriteAllText(template, "[MIGRATION_PACKAGE_NAME]|[EXISTING_RELAY]|[REPLACEMENT_IED]|[TEST_RESULTS]");
            var html = new TestReportGenerator(new TestReportInfo(package) { TemplatePath = template }).Generate();
            // "New mapping" is the name the report shows for this package; the two device names
            // follow, and the results begin with a table.
            Assert.StartsWith("New mapping|Old relay|New IED|<table", html);
            Assert.Contains("Q1 suite", html);
            // Each test's row ends in a cell whose class and text show whether it passed or
            // failed.
            Assert.Contains("<td class=\"testPass lastCol\">Passed</td>", html);
            Assert.Contains("<td class=\"testFail lastCol\">Failed</td>", html);
        }

        [Fact]
        public void TestSuitesAreWrittenAndReadBackWithNullValues()
        {
            IMappingObject source, target;
            var package = Sample.Package(out source, out target);
            target.TestSuite = new TestSuite { Name = "Q1 suite", MappingObject = target };
            // A null input and the literal "{null}" as expected value check that null and the text
            // "{null}" are kept apart through the round trip.
            target.TestSuite.AddTest(Sample.Test("empty input", target, package, null, "{null}"));
            target.TestSuite.AddTest(Sample.Test("no expectation", target, package, "3", null));
            var stream = new MemoryStream();

            new TestSerializer().Serialize(new[] { target.TestSuite }, stream);
            // Clearing the suite shows that DeSerialize is what attaches it to the node again, by
            // finding the node in the package.
            target.TestSuite = null;
            // A new stream over the written bytes starts reading at position zero.
            new TestSerializer().DeSerialize(new MemoryStream(stream.ToArray()), package);

            var tests = target.TestSuite.Tests;
            Assert.Equal(new[] { "empty input", "no expectation" }, tests.Select(t => t.Name));
            Assert.Equal(new[] { null, "3" }, tests.Select(t => t.InputValues.Single().Value));
            Assert.Equal(new[] { "{null}", null }, tests.Select(t => t.TargetValues.Single().ExpectedValue));
        }
        [Fact]
        public void TestRunFillsAFormThroughItsDataFlow()
        {
            IMappingObject source, target;
            var package = Sample.Package(out source, out target);
            var form = new Form { Name = "Asks", DataFlow = new MappingImpl(null) };
            // The form's data flow holds one output connector object, which receives what the form
            // node is given.
            Sample.Add(form.DataFlow, new OutputConnectorJavascriptType());
            var node = Sample.Add(package.Mapping, new FormMappingObjectType(form));
            var asked = Sample.Add(package.Mapping, new OutputParameter(Sample.Parameter(package.NewDevice)));
            // The form node's output feeds a second output-parameter node for Q1, and the test
            // targets that node.
            new SimpleConnection(node.Outputs.Single(), asked.Inputs.Single());
            // Input "4" must arrive at the asked node as "4".
            var test = Sample.Test("form", asked, package, "4", "4");

            test.RunTest(new AsyncEvaluationStrategy());

            Assert.Equal(TestStatus.Success, test.TestStatus);
            // The same value also ends up in the State of the form's output connector object.
            Assert.Equal("4", form.DataFlow.MappingObjects.Single().State);
        }
    }
}
