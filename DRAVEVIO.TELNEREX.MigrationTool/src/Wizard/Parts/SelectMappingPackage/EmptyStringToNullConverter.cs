/*
 * WPF value converter that turns an empty string into null and passes every other value, including
 * null and non-strings, through unchanged. ConvertBack throws, so it only suits one-way bindings.
 */
using System;
using System.Windows.Data;

namespace DRAVEVIO.TELNEREX.MigrationTool.Wizard.Parts.SelectMappingPackage
{
    public class EmptyStringToNullConverter : IValueConverter
    {
        #region Public Methods and Operators

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((value is string) && string.IsNullOrEmpty(value.ToString()))
            {
                return null;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

		#endregion
    }
}
