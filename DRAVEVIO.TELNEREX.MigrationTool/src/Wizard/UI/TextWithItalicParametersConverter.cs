/*
 * Builds a TextBlock from a format-like string in values[0], rendering the text between
 * placeholders as plain runs and replacing each placeholder in turn with the next value, in
 * italics. The number of placeholders must equal the number of extra values exactly, or an
 * ArgumentException is thrown. Conversion works in one direction only.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.UI
{
    /// <summary>
    /// Converter for Parameters in a Text wtih MultiValueConverter
    /// </summary>
    public class TextWithItalicParametersConverter : IMultiValueConverter
    {
        /// <summary>
        /// Constant Variable for Regex
        /// </summary>
        private const string REGEX_SPLIT_BRACES = @"\{\d*\}";
        /// <summary>
        /// Because \d* allows zero digits, an empty pair "{}" also counts as a placeholder.
        /// </summary>
        private const string REGEX_SPLIT_PARAMETERS = @"(\{\d*\})";

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-string first value is rejected here.
            if (!(values[0] is string))
            {
                throw new NotSupportedException("First argument must be a string");
            }

            var stringToConvert = (string)values[0];

            var result = new TextBlock();

            // The capture group keeps the placeholders in the result, so the text around them
            // renders as plain runs. For example, "Copy {0}." splits into "Copy ", "{0}", ".".
            var staticPartAndParams = Regex.Split(stringToConvert, REGEX_SPLIT_PARAMETERS);

            // Counts whole placeholders: "Copy {0} to {1}" needs 2 values, while a lone "{" or
            // "{x}" is not counted and stays in the plain text.
            var numberOfParametersRequired = Regex.Matches(stringToConvert, REGEX_SPLIT_BRACES).Count; // get number of opening braces
            var numberOfParametersAvailable = values.Length - 1;

            if (numberOfParametersAvailable < numberOfParametersRequired)
                throw new ArgumentException("Not enough arguments supplied for format string");
            else if (numberOfParametersAvailable > numberOfParametersRequired)
                throw new ArgumentException(string.Format("Not enough arguments in format string: {0}", stringToConvert));

            // Values are used in the order the placeholders appear, and the digit inside is
            // ignored, so "{1} {0}" takes values[1] and then values[2].
            int i = 1;

            foreach (string part in staticPartAndParams)
            {
                Inline inline;
                // Split yields empty strings around a leading or trailing placeholder, and these
                // become empty runs. Each placeholder value is cast to string, so a non-string
                // value throws InvalidCastException.
                if (Regex.IsMatch(part, REGEX_SPLIT_BRACES))
                {
                    inline = new Italic(new Run((string)values[i]));
                    i++;
                }
                else
                    inline = new Run(part);

                result.Inlines.Add(inline);
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
