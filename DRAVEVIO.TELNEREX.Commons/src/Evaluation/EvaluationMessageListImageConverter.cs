/*
 * Turns an evaluation message into the resource path of the icon for its severity, so a WPF
 * binding can show that icon. Each of the three known message types maps to a fixed image path
 * inside this assembly.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DRAVEVIO.TELNEREX.Commons.Evaluation
{
    public class EvaluationMessageListImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not an EvaluationMessageObject fails this cast, and a null value
            // fails on the Type read below.
            var messageObj = (EvaluationMessageObject)value;
            switch (messageObj.Type)
            {
                case EvaluationMessageObjectType.Note:
                    return "/DRAVEVIO.TELNEREX.Commons;Component/Evaluation/note.png";
                case EvaluationMessageObjectType.Warning:
                    return "/DRAVEVIO.TELNEREX.Commons;Component/Evaluation/warning.png";
                case EvaluationMessageObjectType.Error:
                    return "/DRAVEVIO.TELNEREX.Commons;Component/Evaluation/error.png";
                // Any message type other than Note, Warning or Error throws here instead of
                // falling back to some icon.
                default:
                    throw new NotSupportedException("Error list type not supported");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
