namespace DRAVEVIO.TELNEREX.Commons.Reporting.Migration
{
    /// <summary>
    /// One row of the parameter table in the migration report.
    /// </summary>
    public class ParameterReportData
    {
        /// <summary>
        /// Parameter name as shown in the report.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Name of the category (parameter group) the row is listed under.
        /// </summary>
        public string Parent { get; set; }

        /// <summary>
        /// Parameter code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Value in invariant culture.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Display name of an enumerated value, if the parameter has one.
        /// </summary>
        public string EnumValueName { get; set; }
    }
}
