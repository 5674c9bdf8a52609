/*
 * Holds the inputs for one migration report: evaluation context, configuration mapping,
 * serialization parameter, paths, order code and tool identification. The constructor gives the
 * tool names generic labels and the versions empty strings. It also creates both collections, so
 * callers can add to them without null checks.
 */
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.TELNEREX.Model;
using DRAVEVIO.TELNEREX.Model.Configurability.Configuration;
using DRAVEVIO.TELNEREX.Model.Mapping;

namespace DRAVEVIO.TELNEREX.Commons.Reporting.Migration
{
    public class ReportInfo
    {
        public ReportInfo()
        {
            ToolAdapterName = "Tool adapter";
            ToolAdapterVersion = string.Empty;
            ToolName = "Tool";
            ToolVersion = string.Empty;
            EnabledFunctions = new List<IGrouping<string,string>>();
            DependencyVersions = new Dictionary<string, string>();
        }
        public IEvaluationContext EvaluationContext { get; set; }

        public ConfigurationMapping ConfigurationMapping { get; set; }

        public ISerializationParameter SerializationParameter { get; set; }

        public string TargetPath { get; set; }

        public string TemplatePath { get; set; }

        public string ConfigurationFileName { get; set; }

        public string OrderCode { get; set; }
        
        public string ToolAdapterName { get; set; }
        
        public string ToolAdapterVersion { get; set; }
        
        public string ToolName { get; set; }

        public string ToolVersion { get; set; }

        /// <summary>
        /// Each grouping pairs a string key with its string elements; the list starts empty.
        /// </summary>
        public List<IGrouping<string, string>> EnabledFunctions { get; set; }

        /// <summary>
        /// Starts empty; it keeps a single value per key, and assigning to an existing key
        /// overwrites it.
        /// </summary>
        public Dictionary<string, string> DependencyVersions { get; set; }
    }
}
