using Welnolin.SmartCitySpace.Localization;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views.Converters
{
    /// <summary>
    /// Конвертер для преобразования времени
    /// </summary>
    public class TimeConverter : IValueConverter
    {
        /// <summary>
        /// Конвертация
        /// </summary>
        /// <param name="value">DateTime</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // "t" is the culture's short time pattern, for example 14:30 in ru-RU or 2:30 PM in
            // en-US.
            return ((DateTime)value).ToString("t", Text.GetCurrentCultureInfo());
        }

        /// <summary>
        /// Обратная конвертация
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Text must match the short time pattern exactly, or FormatException is thrown. The
            // date part of the result becomes today.
            return DateTime.ParseExact((string)value, "t", Text.GetCurrentCultureInfo());
        }
    }
}
