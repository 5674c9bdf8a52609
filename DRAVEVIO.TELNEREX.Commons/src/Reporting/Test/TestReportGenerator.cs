/*
 * Builds an HTML test report by reading a template file and replacing its bracketed placeholders
 * with values from a TestReportInfo. Generate first renders the results section. It then
 * substitutes the general and count fields, the tests-not-run text, the result tables and finally
 * the current date. The results section holds one XElement table per test suite in suite-name
 * order, each with a four-row header and one body row per test. A suite's column layout comes from
 * its first test, and every row looks up its own values against those columns, so header and body
 * cells line up.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using DRAVEVIO.TELNEREX.Model.Testing;

namespace DRAVEVIO.TELNEREX.Commons.Reporting.Test
{
    public class TestReportGenerator
    {
        #region Constants
        /// <summary>
        /// Report file name. Evaluates DateTime.Now.
        /// </summary>
        public const string REPORT_FILENAME_FORMAT = "TELNEREX_TestReport-{0}.htm";

        // Template constants
        private const string TEMPLATE_DATE = "[DATE]";
        private const string TEMPLATE_TESTSUITE_TABLES = "[TEST_RESULTS]";
        private const string TEMPLATE_PASSED_TEST_COUNT = "[PASSED_TEST_COUNT]";
        private const string TEMPLATE_FAILED_TEST_COUNT = "[FAILED_TEST_COUNT]";
        private const string TEMPLATE_TESTS_NOT_RUN = "[TESTS_NOT_RUN]";
        private const string TEMPLATE_TOTAL_TEST_COUNT = "[TOTAL_TEST_COUNT]";
        private const string TEMPLATE_MAPPING_TOOL_VERSION = "[MAPPING_TOOL_VERSION]";
        private const string TEMPLATE_MIGRATION_PACKAGE_NAME = "[MIGRATION_PACKAGE_NAME]";
        private const string TEMPLATE_MIGRATION_PACKAGE_VERSION = "[MIGRATION_PACKAGE_VERSION]";
        private const string TEMPLATE_EXISTING_RELAY = "[EXISTING_RELAY]";
        private const string TEMPLATE_REPLACEMENT_IED = "[REPLACEMENT_IED]";
        private const string TEMPLATE_TESTED_TARGET_PARAMETERS = "[TESTED_TARGET_PARAMETERS]";
        private const string TEMPLATE_TOTAL_TARGET_PARAMETERS_COUNT = "[TOTAL_TARGET_PARAMETER_COUNT]";
        private const string TEMPLATE_TESTED_FBCONNECTOR_COUNT = "[TESTED_FBCONNECTOR_COUNT]";
        private const string TEMPLATE_TOTAL_FBCONNECTOR_COUNT = "[TOTAL_FBCONNECTOR_COUNT]";
        private const string TEMPLATE_TESTED_FBINSTANTIATOR_COUNT = "[TESTED_FBINSTANTIATOR_COUNT]";
        private const string TEMPLATE_TOTAL_FBINSTANTIATOR_COUNT = "[TOTAL_FBINSTANTIATOR_COUNT]";

        // HTML class constants
        private const string CLASS_TESTSUITE_TABLE = "testSuiteTable";
        private const string CLASS_LEFT_BORDER_BOLD = "left_border_bold";
        private const string CLASS_RIGHT_BORDER_BOLD = "right_border_bold";
        private const string CLASS_LEFT_BORDER_LIGHT = "left_border_light";
        private const string CLASS_RIGHT_BORDER_LIGHT = "right_border_light";
        private const string CLASS_BOTTOM_BORDER_BOLD = "bottom_border_bold";
        private const string CLASS_BOTTOM_BORDER_LIGHT = "bottom_border_light";
        private const string CLASS_GROUP_ROW_BORDER = "groupRowBorder";
        private const string CLASS_LASTCOL = "lastCol";
        #endregion

        /// <summary>
        /// Captured when the generator is constructed, so counts and the date use the constructing
        /// thread's culture even if Generate runs on another thread.
        /// </summary>
        private readonly CultureInfo _currentCulture = Thread.CurrentThread.CurrentCulture;
        private readonly TestReportInfo _reportInfo;

        public TestReportGenerator(TestReportInfo reportInfo)
        {
            _reportInfo = reportInfo;
        }

        public string Generate()
        {
            // Throws if the template file cannot be read. The results markup is built before any
            // placeholder is substituted.
            var str = File.ReadAllText(_reportInfo.TemplatePath);
            var testResults = GenerateTestResults();
            
            //Generic information
            str = str.Replace(TEMPLATE_MAPPING_TOOL_VERSION, _reportInfo.MappingToolVersion);
            // Each Replace swaps every occurrence of its placeholder, so a template may repeat a
            // field. A null string value removes the placeholder rather than throwing.
            str = str.Replace(TEMPLATE_MIGRATION_PACKAGE_NAME, _reportInfo.MigrationPackageName);
            str = str.Replace(TEMPLATE_MIGRATION_PACKAGE_VERSION, _reportInfo.MigrationPackageVersion);
            str = str.Replace(TEMPLATE_EXISTING_RELAY, _reportInfo.ExistingRelay);
            str = str.Replace(TEMPLATE_REPLACEMENT_IED, _reportInfo.ReplacementIed);

            //Testing result information
            str = str.Replace(TEMPLATE_PASSED_TEST_COUNT, _reportInfo.PassedTests.ToString(_currentCulture));
            str = str.Replace(TEMPLATE_FAILED_TEST_COUNT, _reportInfo.FailedTests.ToString(_currentCulture));
            str = str.Replace(TEMPLATE_TESTED_TARGET_PARAMETERS, _reportInfo.TestedTargetParameterCount.ToString(_currentCulture)); 
            str = str.Replace(TEMPLATE_TOTAL_TARGET_PARAMETERS_COUNT, _reportInfo.TotalTargetParameterCount.ToString(_currentCulture));
            str = str.Replace(TEMPLATE_TESTED_FBCONNECTOR_COUNT, _reportInfo.TestedFunctionBlockConnectorCount.ToString(_currentCulture));
            str = str.Replace(TEMPLATE_TOTAL_FBCONNECTOR_COUNT, _reportInfo.TotalFunctionBlockConnectorCount.ToString(_currentCulture));
            str = str.Replace(TEMPLATE_TESTED_FBINSTANTIATOR_COUNT, _reportInfo.TestedFunctionBlockInstantiatorCount.ToString(_currentCulture));
            str = str.Replace(TEMPLATE_TOTAL_FBINSTANTIATOR_COUNT, _reportInfo.TotalFunctionBlockInstantiatorCount.ToString(_currentCulture));
            
            // A non-zero count becomes a sentence, e.g. TestsNotRun = 3 gives "Tests not run: 3".
            // At zero the placeholder is removed, so the report shows nothing there.
            if (_reportInfo.TestsNotRun > 0)
            {
                var testsNotRun = string.Format("Tests not run: {0}", _reportInfo.TestsNotRun.ToString(CultureInfo.InvariantCulture));
                str = str.Replace(TEMPLATE_TESTS_NOT_RUN, testsNotRun);
            }
            else
            {
                str = str.Replace(TEMPLATE_TESTS_NOT_RUN, string.Empty);
            }
            // The total, like the tests-not-run number, is formatted with the invariant culture
            // rather than the captured one used for the counts above.
            str = str.Replace(TEMPLATE_TOTAL_TEST_COUNT, _reportInfo.Total.ToString(CultureInfo.InvariantCulture));

            //Test results table
            str = str.Replace(TEMPLATE_TESTSUITE_TABLES, testResults);
            

            //Other information
            str = str.Replace(TEMPLATE_DATE, DateTime.Now.ToString(_currentCulture));
            return str;
        }

        private string GenerateTestResults()
        {
            // Suites are sorted by name so the report order does not depend on input order. With
            // no suites, a single placeholder table is returned instead.
            var testSuites = _reportInfo.TestSuites.OrderBy(x => x.Name).ToList();
            if (testSuites.Count == 0)
            {
                return CreateEmptyTestSuiteTable();
            }

            var testSuitesStr = string.Empty;
            foreach (var testSuite in testSuites)
            {
                testSuitesStr += GenerateTestSuiteTable(testSuite);
            }

            return testSuitesStr;
        }

        private string GenerateTestSuiteTable(TestSuite testSuite)
        {
            // The first test defines the suite's columns. A suite must hold at least one test,
            // since First throws otherwise, and later tests must carry matching inputs and
            // targets.
            var inputValueObjects = testSuite.Tests.First().InputValues;
            var targetInputs = testSuite.Tests.First().TargetValues;

            var table = new XElement("table");
            table.Add(new XElement("caption", testSuite.Name));
            table.SetAttributeValue("class", CLASS_TESTSUITE_TABLE);

            //Create header
            var thead = GenerateTestSuiteHeaders(inputValueObjects, targetInputs);
            table.Add(thead);

            var tbody = new XElement("tbody");
            foreach (var test in testSuite.Tests)
            {
                var element = GenerateTestResultRow(test, inputValueObjects, targetInputs);
                tbody.Add(element);
            }
            table.Add(tbody);

            return table.ToString();
        }

        /// <summary>
        /// Produces one body row whose cells follow the header layout: the ID, one cell per input
        /// column, an expected and an actual cell per target, then the status. For example, 2
        /// inputs and 3 targets give 1 + 2 + 6 + 1 = 10 cells, matching the header's width.
        /// </summary>
        private XElement GenerateTestResultRow(TestObject test, IEnumerable<InputTestValue> inputValueObjects, IEnumerable<TargetTestValue> targetInputs)
        {
            var tr = new XElement("tr");
            tr.SetAttributeValue("class", CLASS_GROUP_ROW_BORDER);
            var testID = new XElement("td", test.Name);
            testID.SetAttributeValue("class", "firstCol");
            tr.Add(testID);

            // With no varying inputs, the header shows a single notice column, and this empty cell
            // keeps the row aligned with it.
            if (!inputValueObjects.Any())
                tr.Add(new XElement("td"));

            // Add input values to output
            foreach (var inputValue in inputValueObjects)
            {
                // Each column's value is found by the same TargetMappingObject as the first test's
                // input. First throws if this test lacks that input.
                var inputTestValue = test.InputValues.First(x => (x.TargetMappingObject == inputValue.TargetMappingObject));
                // Null values are shown as "{null}" so they stay distinguishable from empty
                // strings in the report.
                var value = inputTestValue.Value ?? "{null}";
                tr.Add(new XElement("td", value));
            }

            // Add target values to output
            foreach (var targetValue in targetInputs)
            {
                // Single requires exactly one target value per connector in each test. Having none
                // or several throws.
                var testResult = test.TargetValues.Single(x => x.Connector == targetValue.Connector);
                var expectedValue = testResult.ExpectedValue ?? "{null}";
                var actualValue = testResult.ActualValue ?? "{null}";
                tr.Add(new XElement("td", expectedValue));
                tr.Add(new XElement("td", actualValue));
            }

            // Add test status column
            var status = new XElement("td");
            // Every status cell carries lastCol, and failed or passed cells add testFail or
            // testPass for styling. A status outside these three cases throws.
            switch (test.TestStatus)
            {
                case TestStatus.NotRun:
                    status.Add("Not run");
                    status.SetAttributeValue("class", CLASS_LASTCOL);
                    break;
                case TestStatus.Fail:
                    status.Add("Failed");
                    status.SetAttributeValue("class", "testFail lastCol");
                    break;
                case TestStatus.Success:
                    status.Add("Passed");
                    status.SetAttributeValue("class", "testPass lastCol");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            tr.Add(status);

            return tr;
        }

        /// <summary>
        /// Builds the four-row header. Test ID and Result span all four rows. The scenario group
        /// spans one column per input and the results group spans two per target, so 2 inputs and 3
        /// targets give colspans 2 and 6.
        /// </summary>
        private XElement GenerateTestSuiteHeaders(IEnumerable<InputTestValue> inputValueObjects, IEnumerable<TargetTestValue> targetInputs)
        {
            // First header row
            var scenarioIDHeader = new XElement("th", "Test ID");
            scenarioIDHeader.SetAttributeValue("rowspan", "4");
            scenarioIDHeader.SetAttributeValue("class", "right_border_bold first_th_col");

            var testScenarioHeader = new XElement("th", "Test scenario");
            testScenarioHeader.SetAttributeValue("colspan", inputValueObjects.Count());
            testScenarioHeader.SetAttributeValue("class", "left_border_bold right_border_bold bottom_border_bold");

            var testResultsHeader = new XElement("th", "Test results");
            testResultsHeader.SetAttributeValue("colspan", targetInputs.Count() * 2);
            testResultsHeader.SetAttributeValue("class", "left_border_bold right_border_bold bottom_border_bold");

            var resultHeader = new XElement("th", "Result");
            resultHeader.SetAttributeValue("rowspan", "4");
            resultHeader.SetAttributeValue("class", "left_border_bold last_th_col");

            var firstRow = new XElement("tr", scenarioIDHeader, testScenarioHeader, testResultsHeader, resultHeader);

            // Second header row
            var secondRow = GenerateSecondTestSuiteHeaderRow(inputValueObjects, targetInputs);

            // Third header row
            var thirdRow = GenerateThirdTestSuiteHeaderRow(inputValueObjects, targetInputs);

            // Last header row
            var lastRow = GenerateLastTestSuiteHeaderRow(targetInputs);


            return new XElement("thead", firstRow, secondRow, thirdRow, lastRow);
        }

        /// <summary>
        /// Row two names each input's and target's parent, and each target spans its
        /// expected/actual pair. When there are no inputs, a single notice cell spanning the three
        /// lower rows takes the input column.
        /// </summary>
        private XElement GenerateSecondTestSuiteHeaderRow(IEnumerable<InputTestValue> testInputs,
                                                          IEnumerable<TargetTestValue> targetInputs)
        {
            // For constant input
            var testInputElements = new List<Object>();

            if (!testInputs.Any())
            {
                var element = new XElement("th", "ONE ORE MORE INPUT(S) WITH A CONSTANT VALUE");
                element.SetAttributeValue("class", CLASS_RIGHT_BORDER_BOLD);
                element.SetAttributeValue("rowspan", 3);
                testInputElements.Add(element);
            }

            var lastInput = testInputs.LastOrDefault();
            foreach (var input in testInputs)
            {
                var element = new XElement("th", input.TargetConnector.Parent.UiName);
                element.SetAttributeValue("class", CLASS_RIGHT_BORDER_LIGHT + " " + CLASS_BOTTOM_BORDER_LIGHT);

                // The last item of each group gets a bold right border that separates the input
                // group from the results. The second SetAttributeValue replaces the light class
                // set above.
                if (input == lastInput)
                {
                    element.SetAttributeValue("class", CLASS_RIGHT_BORDER_BOLD + " " + CLASS_BOTTOM_BORDER_LIGHT);
                }

                testInputElements.Add(element);
            }

            // For test result
            var lastTargetInput = targetInputs.LastOrDefault();
            foreach (var targetInput in targetInputs)
            {
                var element = new XElement("th", targetInput.Connector.Parent.UiName);
                element.SetAttributeValue("colspan", "2");
                element.SetAttributeValue("class", CLASS_RIGHT_BORDER_LIGHT + " " + CLASS_BOTTOM_BORDER_LIGHT);
                if (targetInput == lastTargetInput)
                {
                    element.SetAttributeValue("class", CLASS_RIGHT_BORDER_BOLD + " " + CLASS_BOTTOM_BORDER_LIGHT);
                }
                testInputElements.Add(element);
            }

            return new XElement("tr", testInputElements.ToArray());
        }

        /// <summary>
        /// Row three gives connector names. Input headings span two rows because the fourth row
        /// only holds Expected/Result headings for the targets.
        /// </summary>
        private XElement GenerateThirdTestSuiteHeaderRow(IEnumerable<InputTestValue> testInputs,
                                                         IEnumerable<TargetTestValue> targetInputs)
        {
            var testInputElements = new List<Object>();

            var lastInput = testInputs.LastOrDefault();
            foreach (var input in testInputs)
            {
                var element = new XElement("th", input.TargetConnector.Name);
                element.SetAttributeValue("rowspan", "2");
                element.SetAttributeValue("class", CLASS_RIGHT_BORDER_LIGHT);
                if (input == lastInput)
                {
                    element.SetAttributeValue("class", CLASS_RIGHT_BORDER_BOLD);
                }
                testInputElements.Add(element);
            }

            // For test result
            var lastTargetInput = targetInputs.LastOrDefault();
            foreach (var targetInput in targetInputs)
            {
                var element = new XElement("th", targetInput.Connector.Name);
                element.SetAttributeValue("colspan", "2");
                element.SetAttributeValue("class", CLASS_RIGHT_BORDER_LIGHT + " " + CLASS_BOTTOM_BORDER_LIGHT);
                if (targetInput == lastTargetInput)
                {
                    element.SetAttributeValue("class", CLASS_RIGHT_BORDER_BOLD + " " + CLASS_BOTTOM_BORDER_LIGHT);
                }
                testInputElements.Add(element);
            }

            return new XElement("tr", testInputElements.ToArray());
        }

        /// <summary>
        /// Emits an Expected and a Result heading under each target. Only the last target's Result
        /// heading gets the bold border that closes the results group.
        /// </summary>
        private XElement GenerateLastTestSuiteHeaderRow(IEnumerable<TargetTestValue> targetInputs)
        {
            var testInputElements = new List<Object>();

            // Only needed for test result
            var lastTargetInput = targetInputs.LastOrDefault();
            foreach (var targetInput in targetInputs)
            {
                var expectedHeader = new XElement("th", "Expected");
                var resultHeader = new XElement("th", "Result");

                expectedHeader.SetAttributeValue("class", CLASS_RIGHT_BORDER_LIGHT);
                resultHeader.SetAttributeValue("class", CLASS_RIGHT_BORDER_LIGHT);

                if (targetInput == lastTargetInput)
                {
                    resultHeader.SetAttributeValue("class", CLASS_RIGHT_BORDER_BOLD);
                }

                testInputElements.Add(expectedHeader);
                testInputElements.Add(resultHeader);
            }

            return new XElement("tr", testInputElements.ToArray());
        }

        /// <summary>
        /// Serves as the fallback for a report with no suites. It has four headings matching the
        /// overall column groups and one row carrying the message, padded with three empty cells to
        /// the same width.
        /// </summary>
        private string CreateEmptyTestSuiteTable()
        {
            // Empty test suite table
            var rootElement = new XElement("table");
            rootElement.SetAttributeValue("class", CLASS_TESTSUITE_TABLE);

            // Header
            var scenarioIDHeader = new XElement("th", "Test ID");
            scenarioIDHeader.SetAttributeValue("class", CLASS_RIGHT_BORDER_BOLD);

            var testScenarioHeader = new XElement("th", "Test scenario");
            testScenarioHeader.SetAttributeValue("class", CLASS_RIGHT_BORDER_BOLD);

            var testResultsHeader = new XElement("th", "Test results");
            testResultsHeader.SetAttributeValue("class", CLASS_RIGHT_BORDER_BOLD);

            var resultHeader = new XElement("th", "Result");

            var thead = new XElement("thead", scenarioIDHeader, testScenarioHeader, testResultsHeader, resultHeader);
            rootElement.Add(thead);

            // Sample data
            var tbody = new XElement("tbody");
            var testId = new XElement("td", "No tests have been created");
            var td1 = new XElement("td");
            var td2 = new XElement("td");
            var td3 = new XElement("td");

            var sampleData = new XElement("tr", testId, td1, td2, td3);
            tbody.Add(sampleData);
           
            rootElement.Add(tbody);
            return rootElement.ToString();
        }
    }
}
