/*
 * Value converter for bindings that show an element only when its text is non-empty. An empty
 * string gives Collapsed and any other string gives Visible. Null, non-strings, or a target type
 * other than Visibility give null. ConvertBack throws, so only one-way use works.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.UI
{
    public class TextToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null fails the string test, so it yields null rather than Collapsed.
            if (value is string && targetType == typeof (Visibility))
            {
                if (value.ToString().Equals(string.Empty))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
