/*
 * Produces an HTML migration report by loading a template file, filling its bracketed placeholders
 * with device, mapping-package, tool and certification details, and replacing its table-body
 * placeholders with rows built from an evaluation context and the report info. ReportGenerator
 * captures everything it needs in the constructor, and Generate then builds every table,
 * substitutes all placeholders, writes the file and returns its path. Each table is built as an
 * XElement tree and serialized to text before substitution. Free-text fragments such as the RDB
 * value line and the dependency list are inserted as raw markup. A logo file is also copied next
 * to the report when the detected Internet Explorer major version is 7 or lower.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Mapping;
using DRAVEVIO.TELNEREX.Util;
using Microsoft.Win32;

namespace DRAVEVIO.TELNEREX.Commons.Reporting.Migration
{

    public class ReportGenerator
    {
        #region fields CONSTANTS

        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE that GetInternetExplorerVersion reads a "Version"
        /// value from.
        /// </summary>
        private const string KEY_INTERNET_EXPLORER = @"Software\Microsoft\Internet Explorer";

        private const string TEMPLATE_TABLE_WARNINGS = "[TABLE_BODY_WARNINGS]";

        private const string TEMPLATE_TABLE_PARAMS = "[TABLE_BODY_PARAMETERS]";

        private const string TEMPLATE_TABLE_FUNCTIONBLOCK_CONNECTIONS = "[TABLE_BODY_FUNCTIONBLOCK_CONNECTIONS]";

        private const string TEMPLATE_TABLE_FUNCTIONBLOCK_INSTANTIATIONS = "[TABLE_BODY_FUNCTIONBLOCK_INSTANTIATIONS]";

        private const string TEMPLATE_TABLE_NOTES = "[TABLE_BODY_NOTES]";

        private const string TEMPLATE_DATE = "[DATE]";

        private const string TEMPLATE_FROM_DEVICE = "[FROM_DEVICE]";

        private const string TEMPLATE_TO_DEVICE = "[TO_DEVICE]";

        private const string TEMPLATE_ORDERCODE = "[ORDER_CODE]";

        private const string TEMPLATE_MAPPING_PACKAGE_VERSION = "[MAPPING_PACKAGE_VERSION]";

        private const string TEMPLATE_MAPPING_PACKAGE_NAME = "[MAPPING_PACKAGE_NAME]";

        private const string TEMPLATE_CERTIFIED_BY = "[CERTIFIED_BY]";

        private const string TEMPLATE_TOOLVERSION_MISMATCH = "[TOOL_VERSION_MISMATCH]";

        private const string TEMPLATE_CONFIGURATION_FILE_NAME = "[CONFIGURATION_FILE_NAME]";

        private const string TEMPLATE_RDB_VALUE_TYPE = "[RDB_VALUE_TYPE]";

        private const string TEMPLATE_TOOL_NAME = "[TOOL_NAME]";

        private const string TEMPLATE_TOOL_VERSION = "[TOOL_VERSION]";

        private const string TEMPLATE_TOOL_ADAPTER_NAME = "[TOOL_ADAPTER_NAME]";

        private const string TEMPLATE_TOOL_ADAPTER_VERSION = "[TOOL_ADAPTER_VERSION]";

        private const string TEMPLATE_TABLE_ENABLED_FUNCTIONS = "[TABLE_BODY_ENABLEDFUNCTIONS]";

        private const string TEMPLATE_TOOL_DEPENDENCY_VERSIONS = "[TOOL_DEPENDENCY_VERSIONS]";

        /// <summary>
        /// Logo image expected in the same folder as the template and copied to the target folder
        /// by CopyReportLogo.
        /// </summary>
        private const string REPORT_LOGO_FILENAME = "report_logo.png";
        #endregion

        private readonly ReportInfo _reportInfo;
        /// <summary>
        /// Captured once when the instance is created, so the file-name timestamp, the report date
        /// and the numeric parameter values all use the culture the constructing thread had at that
        /// moment, even if it changes before Generate runs.
        /// </summary>
        private readonly CultureInfo _currentCulture = Thread.CurrentThread.CurrentCulture;
        private readonly IEvaluationContext _evaluationContext;
        /// <summary>
        /// Version the mapping package records as its creator; Generate compares it with
        /// MappingToolVersion to decide whether to show the mismatch message.
        /// </summary>
        private readonly Version _mappingPackageToolVersion;
        private readonly string _certifiedBy;

        /// <summary>
        /// Holds the template text loaded by Generate; each placeholder replacement reassigns it
        /// with the result of the previous one.
        /// </summary>
        private string _reportTemplate;

        /// <summary>
        /// Reads the evaluation context, the package creator version and the certification text
        /// from reportInfo right away, so a null ConfigurationMapping or Mapping fails here rather
        /// than in Generate.
        /// </summary>
        public ReportGenerator(ReportInfo reportInfo)
        {
            _reportInfo = reportInfo;
            _evaluationContext = _reportInfo.EvaluationContext;
            _mappingPackageToolVersion = _reportInfo.ConfigurationMapping.Mapping.CreatedByVersion;
            _certifiedBy = GetCertificationAuthor(_reportInfo.ConfigurationMapping.CertificationInfo);
        }
        /// <summary>
        /// Version of the assembly containing this class, read again on every access.
        /// </summary>
        private Version MappingToolVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        /// <summary>
        /// Maps certification state to a display text with three outcomes: a null or unsigned
        /// certInfo gives the not-certified text, a signed one with an invalid signature gives the
        /// invalid text, and only a valid signature yields the author name.
        /// </summary>
        private static string GetCertificationAuthor(CertificationInfo certInfo)
        {
            if (certInfo != null && certInfo.IsSigned)
            {
                if (!certInfo.IsSignatureValid)
                {
                    return Properties.Resources.text_invalidCertification;
                }
                return certInfo.Author;
            }
            return Properties.Resources.text_notCertified;
        }

        /// <summary>
        /// Re-reads the template on every call, so repeated calls start from a fresh template
        /// rather than an already filled one. The output name carries a timestamp down to the
        /// second, so two reports written to the same folder within one second share a name, and
        /// WriteAllText overwrites the first.
        /// </summary>
        public string Generate()
        {
            _reportTemplate = File.ReadAllText(_reportInfo.TemplatePath);
            var reportFileName = Path.Combine(_reportInfo.TargetPath, String.Format(Properties.Resources.report_fileNameFormat, DateTime.Now.ToString("ddMMMyyyy_HHmmss", _currentCulture)));

            // All table bodies are built before any placeholder is touched. Each one is a
            // serialized <tbody> element, so a table with no rows and no empty-case text, such as
            // the connections table, becomes a self-closing "<tbody />".
            var warningsTableBdTagContent = GenerateWarningsTable();
            var parametersTableBdTagContent = GenerateParametersTable();
            var functionblockConnectionsTableBdTagContent = GenerateFunctionBlockConnectionsTable();
            var functionblockInstantiationsTableBdTagContent = GenerateFunctionBlockInstantiationsTable();
            var notesTableBdTagContent = GenerateNotesTable();
            var enabledFunctionsTableBdTagContent = GenerateEnabledFunctionsTable();

            // String.Replace substitutes every occurrence of a placeholder, and a null replacement
            // value simply removes the placeholder.
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_FROM_DEVICE, _reportInfo.ConfigurationMapping.OldDevice.Name);
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_TO_DEVICE, _reportInfo.ConfigurationMapping.NewDevice.Name);
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_ORDERCODE, _reportInfo.OrderCode);
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_MAPPING_PACKAGE_NAME, _reportInfo.ConfigurationMapping.Mapping.UiName);
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_CERTIFIED_BY, _certifiedBy);
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_MAPPING_PACKAGE_VERSION, _reportInfo.ConfigurationMapping.CurrentPackageVersion);
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_CONFIGURATION_FILE_NAME, _reportInfo.ConfigurationFileName);
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_DATE, DateTime.Now.ToString(_currentCulture));

            // Only RDB serialization gets a value-type line. It is raw HTML with a leading line
            // break, so it renders as markup. For every other serialization parameter the
            // placeholder is cleared rather than left in the output.
            if (_reportInfo.SerializationParameter is RdbSerializationParameter)
            {
                var valueType = _reportInfo.SerializationParameter.RdbValueType.ToString();
                var rdbValueReport = String.Format("<br /> {0}: <b>{1}</b>", Properties.Resources.text_rdbValueType, valueType);
                _reportTemplate = _reportTemplate.Replace(TEMPLATE_RDB_VALUE_TYPE, rdbValueReport);
            }
            else
            {
                _reportTemplate = _reportTemplate.Replace(TEMPLATE_RDB_VALUE_TYPE, string.Empty);
            }

            _reportTemplate = _reportTemplate.Replace(TEMPLATE_TOOL_ADAPTER_NAME, _reportInfo.ToolAdapterName);
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_TOOL_ADAPTER_VERSION, _reportInfo.ToolAdapterVersion);

            _reportTemplate = _reportTemplate.Replace(TEMPLATE_TOOL_NAME, _reportInfo.ToolName);
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_TOOL_VERSION, _reportInfo.ToolVersion);

            _reportTemplate = _reportTemplate.Replace(TEMPLATE_TABLE_WARNINGS, warningsTableBdTagContent);
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_TABLE_PARAMS, parametersTableBdTagContent);
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_TABLE_FUNCTIONBLOCK_CONNECTIONS, functionblockConnectionsTableBdTagContent);
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_TABLE_FUNCTIONBLOCK_INSTANTIATIONS, functionblockInstantiationsTableBdTagContent);
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_TABLE_NOTES, notesTableBdTagContent);
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_TABLE_ENABLED_FUNCTIONS, enabledFunctionsTableBdTagContent);
            // The dependency list is also raw HTML and may be an empty string, which just removes
            // the placeholder.
            _reportTemplate = _reportTemplate.Replace(TEMPLATE_TOOL_DEPENDENCY_VERSIONS, CreateToolDependeciesList());

            // The mismatch text appears only when the running assembly is older than the one that
            // created the mapping package. Equal or newer versions clear the placeholder.
            if (MappingToolVersion < _mappingPackageToolVersion)
            {
                var toolversionMismatchMsg = String.Format(Properties.Resources.text_toolVersionMismatchFormat, _mappingPackageToolVersion, MappingToolVersion);
                _reportTemplate = _reportTemplate.Replace(TEMPLATE_TOOLVERSION_MISMATCH, toolversionMismatchMsg);
            }
            else
            {
                _reportTemplate = _reportTemplate.Replace(TEMPLATE_TOOLVERSION_MISMATCH, string.Empty);
            }

            // The target folder is created here, after the template has been filled, so a failure
            // while reading the template or building the tables leaves no folder behind.
            if (!Directory.Exists(_reportInfo.TargetPath))
            {
                Directory.CreateDirectory(_reportInfo.TargetPath);
            }
            File.WriteAllText(reportFileName, _reportTemplate);

            // A version of 0, which GetInternetExplorerVersion returns when the registry read
            // fails, also satisfies this check, so the logo is copied in that case too. The report
            // is already on disk when the copy runs, so an exception from the copy leaves the
            // written file in place.
            var browserVersionUsed = GetInternetExplorerVersion();
            if (browserVersionUsed <= 7)
            {
                CopyReportLogo();
            }

            return reportFileName;
        }

        /// <summary>
        /// Copies the logo from the template's folder only when the target folder lacks it, so an
        /// existing logo is never overwritten. File.Copy throws if the source logo is missing.
        /// </summary>
        private void CopyReportLogo()
        {
            var reportLogoTargetFilePath = Path.Combine(_reportInfo.TargetPath, REPORT_LOGO_FILENAME);
            if (!File.Exists(reportLogoTargetFilePath))
            {
                var reportLogoSourceFilePath = Path.Combine(Path.GetDirectoryName(_reportInfo.TemplatePath), REPORT_LOGO_FILENAME);
                File.Copy(reportLogoSourceFilePath, reportLogoTargetFilePath);
            }
        }

        /// <summary>
        /// Builds one two-column row per warning message, in the order the context yields them,
        /// with a disabled checkbox in the last column. With no warnings it emits a single row
        /// holding the no-warnings text and an empty last cell. XElement escapes the message text,
        /// so angle brackets in a warning show as text rather than markup.
        /// </summary>
        private string GenerateWarningsTable()
        {
            List<string> warnings = _evaluationContext.Warnings.Select(x => x.Message).ToList();
            XElement tbody = new XElement("tbody");
            if (warnings.Count == 0)
            {
                XElement td1 = new XElement("td", Properties.Resources.text_noWarnings);
                XElement td2 = new XElement("td", new XAttribute("class", "lastCol"));
                XElement tr = new XElement("tr", td1, td2);
                tbody.Add(tr);
            }
            else
            {
                foreach (string warning in warnings)
                {
                    XElement td1 = new XElement("td", warning);
                    XElement chkBox = new XElement("input");
                    chkBox.SetAttributeValue("type", "checkbox");
                    chkBox.SetAttributeValue("disabled", "disabled");
                    XElement td2 = new XElement("td", chkBox);
                    td2.SetAttributeValue("class", "lastCol");
                    XElement tr = new XElement("tr", td1, td2);
                    tr.SetAttributeValue("class", "groupRowBorder warning");
                    tbody.Add(tr);
                }
            }
            return tbody.ToString();
        }

        /// <summary>
        /// Groups the converted parameters by their top-level group name and sorts the groups by
        /// that name. Shading alternates per group rather than per row: for groups A, B and C,
        /// every row of A is plain, every row of B is altRow and every row of C is plain.
        /// </summary>
        private string GenerateParametersTable()
        {
            var convertedParameters = ConvertToReportParameters(_evaluationContext.OutputParameters.Values);
            var parameterSortedByCategory = convertedParameters.GroupBy(x => x.Parent, x => x).OrderBy(x => x.Key);
            XElement tbody = new XElement("tbody");
            var isAlternateRow = false;
            foreach (var parametersGroup in parameterSortedByCategory)
            {
                GenerateParameterGroup(parametersGroup.Key, parametersGroup.Select(x => x).ToList(), tbody, isAlternateRow);
                isAlternateRow = !isAlternateRow;
            }
            return tbody.ToString();
        }

        /// <summary>
        /// Turns each configuration parameter into a flat report row holding its name, code, raw
        /// value and friendly value.
        /// </summary>
        private IEnumerable<ParameterReportData> ConvertToReportParameters(IEnumerable<ConfigurationParameter> configurationParameters)
        {
            var reportParameters = new List<ParameterReportData>();
            foreach (var configurationParameter in configurationParameters)
            {
                var parameter = new ParameterReportData { Value = configurationParameter.Value };
                var parameterDescription = configurationParameter.ParameterDescription;
                var parameterGroup = parameterDescription.Parent;
                // The prefix test is case-insensitive through ToLower. For a parameter "Gain"
                // whose parent is "Setting group 2" under a root "Protection", the name becomes
                // "Setting group 2 - Gain" and the group becomes "Protection". For any other
                // parameter, the group is simply its direct parent.
                if (parameterDescription.Parent.Name.ToLower().StartsWith("setting group"))
                {
                    parameter.Name = parameterDescription.Parent.Name + " - " + parameterDescription.Name;

                    // Walks up to the root ancestor, so however deeply a setting group is nested,
                    // its parameters are reported under the top-level group.
                    while (parameterGroup.Parent != null)
                    {
                        parameterGroup = parameterGroup.Parent;
                    }
                }
                else
                {
                    parameter.Name = parameterDescription.Name;
                }

                parameter.Parent = parameterGroup.Name;
                parameter.Code = parameterDescription.Code;
                parameter.EnumValueName = configurationParameter.ReportFriendlyValue;
                reportParameters.Add(parameter);
            }

            return reportParameters;
        }

        /// <summary>
        /// Emits one five-column row per parameter, sorted by name. Only the first row shows the
        /// group name, and the group cell gets the border class only on the row judged last.
        /// isEvenRow, supplied by the caller, applies the altRow class to every row of the group.
        /// </summary>
        private void GenerateParameterGroup(string reportParameterGroup, List<ParameterReportData> parameters, XElement tbody, bool isEvenRow)
        {
            parameters = parameters.OrderBy(x => x.Name).ToList();
            var isFirstRow = true;

            foreach (var parameter in parameters)
            {
                // Rows after the first get an empty group cell, so the group name appears once per
                // block.
                var groupName = new XElement("td");
                if (isFirstRow)
                {
                    groupName = new XElement("td", reportParameterGroup);
                    isFirstRow = false;
                }

                // IndexOf finds the first equal element. If the list could hold two equal entries,
                // the position of a later duplicate would be read as that of the earlier one.
                var isLastRowInGroup = parameters.IndexOf(parameter) == parameters.Count - 1;
                if (isLastRowInGroup)
                {
                    groupName.SetAttributeValue("class", "groupRowBorder");
                }

                var td1 = new XElement("td", parameter.Name);
                var td2 = new XElement("td", parameter.Code);
                var td3 = new XElement("td");

                // Value display priority: the friendly enum name if present, otherwise the value
                // re-parsed as a decimal and formatted in the captured culture when
                // TELNEREXTypeConverter reports it as numeric, and otherwise the raw string.
                if (!string.IsNullOrEmpty(parameter.EnumValueName))
                {
                    td3.Value = parameter.EnumValueName;
                }
                else if (TELNEREXTypeConverter.IsNumeric(parameter.Value))
                {
                    td3.Value = TELNEREXTypeConverter.ParseDecimal(parameter.Value).ToString(_currentCulture);
                }
                else
                {
                    td3.Value = parameter.Value;
                }

                td1.SetAttributeValue("class", "groupRowBorder");
                td2.SetAttributeValue("class", "groupRowBorder");
                td3.SetAttributeValue("class", "groupRowBorder");

                var chkBox = new XElement("input");
                chkBox.SetAttributeValue("type", "checkbox");
                chkBox.SetAttributeValue("disabled", "disabled");
                var td4 = new XElement("td", chkBox);
                td4.SetAttributeValue("class", "lastCol groupRowBorder");

                var tr = new XElement("tr", groupName, td1, td2, td3, td4);
                if (isEvenRow)
                {
                    tr.SetAttributeValue("class", "altRow");
                }

                tbody.Add(tr);
            }
        }
        /// <summary>
        /// Sorts connections by target block name, then target instance, then source block name,
        /// then source instance, so all connections into one target instance sit together. Each row
        /// shows source block, instance and signal, then the same for the target, then a status
        /// text.
        /// </summary>
        private string GenerateFunctionBlockConnectionsTable()
        {
            var functionBlockConnections = _evaluationContext
                .FunctionBlockConnections
                .Values
                .OrderBy(x => x.TargetBlock.Name)
                .ThenBy(x => x.TargetBlockInstanceNumber)
                .ThenBy(x => x.SourceBlock.Name)
                .ThenBy(x => x.SourceBlockInstanceNumber);
            XElement tbody = new XElement("tbody");
            foreach (FunctionBlockConnection functionBlockConnection in functionBlockConnections)
            {
                var td1 = new XElement("td", functionBlockConnection.SourceBlock.Name);
                var td2 = new XElement("td", functionBlockConnection.SourceBlockInstanceNumber);
                var td3 = new XElement("td", functionBlockConnection.SourceSignal.Name);
                var td4 = new XElement("td", functionBlockConnection.TargetBlock.Name);
                var td5 = new XElement("td", functionBlockConnection.TargetBlockInstanceNumber);
                var td6 = new XElement("td", functionBlockConnection.TargetSignal.Name);
                // Only ConnectionStatus.Added shows the added text. Every other status value shows
                // the removed text.
                var td7 = new XElement("td", functionBlockConnection.ConnectionStatus == ConnectionStatus.Added ?
                    Properties.Resources.text_connectionAdded : Properties.Resources.text_connectionRemoved);
                var tr = new XElement("tr", td1, td2, td3, td4, td5, td6, td7);
                tr.SetAttributeValue("class", "groupRowBorder");
                tbody.Add(tr);
            }
            return tbody.ToString();
        }

        /// <summary>
        /// One row per instantiated function block, sorted by block description name, showing the
        /// name and its instance number. Instances of the same block keep the order the context
        /// yields them in, since only the name is sorted.
        /// </summary>
        private string GenerateFunctionBlockInstantiationsTable()
        {
            var functionBlockInstantiations = _evaluationContext
                 .FunctionBlockInstantiations
                 .Values.OrderBy(x => x.FunctionBlockDescription.Name);
            XElement tbody = new XElement("tbody");
            foreach (var functionBlockInstantiation in functionBlockInstantiations)
            {
                var td1 = new XElement("td", functionBlockInstantiation.FunctionBlockDescription.Name);
                var td2 = new XElement("td", functionBlockInstantiation.InstanceNumber);

                var tr = new XElement("tr", td1, td2);

                tr.SetAttributeValue("class", "groupRowBorder");

                tbody.Add(tr);
            }
            return tbody.ToString();
        }

        /// <summary>
        /// Same row layout as the warnings table, but rows are shaded one by one: the second,
        /// fourth and later even-numbered notes get "groupRowBorder altRow". With no notes, a
        /// single row carries the no-notes text.
        /// </summary>
        private string GenerateNotesTable()
        {
            List<string> notes = _evaluationContext.Notes.Select(x => x.Message).ToList();
            XElement tbody = new XElement("tbody");
            bool isAlternateRow = false;
            if (notes.Count == 0)
            {
                XElement td1 = new XElement("td", Properties.Resources.text_noNotes);
                XElement td2 = new XElement("td", new XAttribute("class", "lastCol"));
                XElement tr = new XElement("tr", td1, td2);
                tbody.Add(tr);
            }
            else
            {
                foreach (string note in notes)
                {
                    XElement td1 = new XElement("td", note);
                    XElement chkBox = new XElement("input");
                    chkBox.SetAttributeValue("type", "checkbox");
                    chkBox.SetAttributeValue("disabled", "disabled");
                    XElement td2 = new XElement("td", chkBox);
                    td2.SetAttributeValue("class", "lastCol");
                    XElement tr = new XElement("tr", td1, td2);
                    tr.SetAttributeValue("class", "groupRowBorder");
                    if (isAlternateRow)
                    {
                        // Setting the attribute again overwrites the class set just above, so both
                        // classes must be listed together here.
                        tr.SetAttributeValue("class", "groupRowBorder altRow");
                    }
                    tbody.Add(tr);
                    isAlternateRow = !isAlternateRow;
                }
            }
            return tbody.ToString();
        }

        /// <summary>
        /// Sorts function groups by key and shades them group by group, like the parameters table.
        /// With no groups it emits a three-cell placeholder row with the no-enabled-functions text
        /// to match the table's column count.
        /// </summary>
        private string GenerateEnabledFunctionsTable()
        {
            var enabledFunctions = _reportInfo.EnabledFunctions.OrderBy(x => x.Key);
            XElement tbody = new XElement("tbody");
            var isAlternateRow = false;
            if (!enabledFunctions.Any())
            {
                var td1 = new XElement("td", Properties.Resources.text_noEnabledFunctions);
                var td2 = new XElement("td");
                var td3 = new XElement("td", new XAttribute("class", "lastCol"));
                var tr = new XElement("tr", td1, td2, td3);
                tbody.Add(tr);
            }
            else
            {
                foreach (var functionGroup in enabledFunctions)
                {
                    GenerateEnabledFunctionGroup(functionGroup.Key, functionGroup.Select(x => x).ToList(), tbody, isAlternateRow);
                    isAlternateRow = !isAlternateRow;
                }
            }

            return tbody.ToString();
        }

        /// <summary>
        /// Same layout rules as GenerateParameterGroup: functions are sorted alphabetically, the
        /// group name appears only on the first row, and the group cell gets the border class on
        /// the row whose first index is the last position.
        /// </summary>
        private void GenerateEnabledFunctionGroup(string functionGroup, List<string> functions, XElement tbody, bool isEvenRow)
        {
            functions = functions.OrderBy(x => x).ToList();
            var isFirstRow = true;

            foreach (var function in functions)
            {
                var groupName = new XElement("td");
                if (isFirstRow)
                {
                    groupName = new XElement("td", functionGroup);
                    isFirstRow = false;
                }

                var isLastRowInGroup = functions.IndexOf(function) == functions.Count - 1;
                if (isLastRowInGroup)
                {
                    groupName.SetAttributeValue("class", "groupRowBorder");
                }

                var td1 = new XElement("td", function);
                td1.SetAttributeValue("class", "groupRowBorder");

                var chkBox = new XElement("input");
                chkBox.SetAttributeValue("type", "checkbox");
                chkBox.SetAttributeValue("disabled", "disabled");
                var td2 = new XElement("td", chkBox);
                td2.SetAttributeValue("class", "lastCol groupRowBorder");

                var tr = new XElement("tr", groupName, td1, td2);
                if (isEvenRow)
                {
                    tr.SetAttributeValue("class", "altRow");
                }

                tbody.Add(tr);
            }
        }

        /// <summary>
        /// Returns an empty string for a null or empty dictionary. Otherwise it concatenates one
        /// "Key: &lt;b&gt;Value&lt;/b&gt;&lt;br /&gt;" fragment per entry in the dictionary's
        /// enumeration order, so the result always ends with a line break.
        /// </summary>
        private string CreateToolDependeciesList()
        {
            var dependencyList = string.Empty;
            if (_reportInfo.DependencyVersions == null || _reportInfo.DependencyVersions.Count == 0)
            {
                return string.Empty;
            }
            foreach (var dependency in _reportInfo.DependencyVersions)
            {
                dependencyList += string.Format("{0}: <b>{1}</b><br />", dependency.Key, dependency.Value);
            }

            return dependencyList;
        }

        /// <summary>
        /// Returns the major part of the registry "Version" value, or 0 when the key is absent. A
        /// missing value makes ToString throw, and a string that Version cannot parse throws too,
        /// and the catch turns both cases into 0.
        /// </summary>
        private int GetInternetExplorerVersion()
        {
            try
            {
                using RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(KEY_INTERNET_EXPLORER);
                if (registryKey != null)
                {
                    var version = new Version(registryKey.GetValue("Version").ToString());
                    return version.Major;
                }
            }
            catch (Exception)
            {
                return 0;
            }
            return 0;
        }
    }
}
