using System.Globalization;

namespace DRAVEVIO.TELNEREX.Util
{
    /// <summary>
    /// Converts stored texts to values. Values are stored in the invariant culture; only texts
    /// shown to the user use the application culture.
    /// </summary>
    public static class TELNEREXTypeConverter
    {
        /// <summary>
        /// The application culture, used to format texts shown to the user.
        /// </summary>
        public static CultureInfo _cultureInfo = CultureInfo.CurrentCulture;

        /// <summary>
        /// True if the text is a number in the invariant culture.
        /// </summary>
        /// <param name="value">The text to check; null is not numeric.</param>
        public static bool IsNumeric(this string value)
        {
            decimal result;
            return TryParseDecimal(value, out result);
        }

        /// <summary>
        /// Parses a number written in the invariant culture; throws on any other text.
        /// </summary>
        /// <param name="value">The text to parse.</param>
        public static decimal ParseDecimal(string value)
        {
            return decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses a number written in the invariant culture.
        /// </summary>
        /// <param name="value">The text to parse.</param>
        /// <param name="result">The number, or 0 when the text is not one.</param>
        /// <returns>True if the text is a number.</returns>
        public static bool TryParseDecimal(string value, out decimal result)
        {
            return decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Parses a whole number written in the invariant culture.
        /// </summary>
        /// <param name="value">The text to parse.</param>
        /// <param name="result">The number, or 0 when the text is not one.</param>
        /// <returns>True if the text is a whole number.</returns>
        public static bool TryParseInt(string value, out int result)
        {
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Parses "true" or "false", as written by XML.
        /// </summary>
        /// <param name="value">The text to parse.</param>
        public static bool ParseBoolean(string value)
        {
            return bool.Parse(value);
        }

        /// <summary>
        /// The number of decimal places of a value, trailing zeros left out: 0.05 gives 2.
        /// </summary>
        /// <param name="value">The value.</param>
        public static int GetPrecision(decimal value)
        {
            var text = value.ToString(CultureInfo.InvariantCulture);
            var point = text.IndexOf('.');
            return point < 0 ? 0 : text.TrimEnd('0').Length - point - 1;
        }
    }
}
