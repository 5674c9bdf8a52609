using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Testing;

namespace DRAVEVIO.TELNEREX.Commons.Reporting.Test
{
    /// <summary>
    /// This class contains information that is needed for reporting the test results into xml.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix", Justification = "No logical alternative.")]
    public class TestReportInfo
    {

        private readonly ConfigurationMapping _configurationMapping;

        public TestReportInfo(ConfigurationMapping configurationMapping)
        {
            _configurationMapping = configurationMapping;
            // The suites are collected once, when the object is built. Test suites added to the
            // mapping later are not picked up.
            TestSuites = GetTestSuites(configurationMapping);
            // Defaults to empty rather than null so report output has a value even if the caller
            // never sets it. TemplatePath and the counters keep their default values of null and
            // zero.
            MappingToolVersion = string.Empty;
        }

        /// <summary>
        /// Name of the migration package.
        /// </summary>
        public string MigrationPackageName
        {
            // These getters read the configuration mapping on every access, so they always reflect
            // its current values and fail if Mapping, OldDevice or NewDevice is null.
            get { return _configurationMapping.Mapping.UiName; }
        }

        /// <summary>
        /// Version of the migration package.
        /// </summary>
        public string MigrationPackageVersion
        {
            get { return _configurationMapping.CurrentPackageVersion; }
        }

        /// <summary>
        /// Version of the mapping tool.
        /// </summary>
        public string MappingToolVersion { get; set; }

        /// <summary>
        /// Name of the existing relay.
        /// </summary>
        public string ExistingRelay
        {
            get { return _configurationMapping.OldDevice.Name; }
        }

        /// <summary>
        /// Name of the replacement IED.
        /// </summary>
        public string ReplacementIed
        {
            get { return _configurationMapping.NewDevice.Name; }
        }

        /// <summary>
        /// Path to the test report template.
        /// </summary>
        public string TemplatePath { get; set; }

        /// <summary>
        /// Total number of passed tests.
        /// </summary>
        public int PassedTests { get; set; }

        /// <summary>
        /// Total number of failed tests.
        /// </summary>
        public int FailedTests { get; set; }

        /// <summary>
        /// Total number of tests that failed to run.
        /// </summary>
        public int TestsNotRun { get; set; }

        /// <summary>
        /// Total number of tests.
        /// </summary>
        public int Total { get; set; }

        /// <summary>
        /// Total number of target (output) parameters.
        /// </summary>
        public int TotalTargetParameterCount { get; set; }

        /// <summary>
        /// Total number of tested target (output) parameters.
        /// </summary>
        public int TestedTargetParameterCount { get; set; }

        /// <summary>
        /// Total amount of function block instantiators.
        /// </summary>
	public int TotalFunctionBlockInstantiatorCount { get; set; }

        /// <summary>
        /// The amount of function block instantiators tested.
        /// </summary>
	public int TestedFunctionBlockInstantiatorCount { get; set; }

        /// <summary>
        /// Total amount of connectors on function blocks.
        /// </summary>
	public int TotalFunctionBlockConnectorCount { get; set; }

        /// <summary>
        /// Total amount of tested connectors on function blocks.
        /// </summary>
	public int TestedFunctionBlockConnectorCount { get; set; }
   
        /// <summary>
        /// TestSuites
        /// </summary>
        public IEnumerable<TestSuite> TestSuites { get; private set; }

        /// <summary>
        /// Objects without a suite are skipped, so the result holds only non-null suites and is
        /// empty when nothing has been tested.
        /// </summary>
        private IEnumerable<TestSuite> GetTestSuites(ConfigurationMapping configurationMapping)
        {
            var testSuiteList = new List<TestSuite>();

            configurationMapping.Mapping.ForEachMappingObject(
                m =>
                {
                    if (m.TestSuite != null)
                        testSuiteList.Add(m.TestSuite);
                });  

            return testSuiteList;
        }
    }
}
