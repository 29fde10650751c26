using Welnolin.SmartCitySpace.Localization;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views.Converters
{
    /// <summary>
    /// Конвертер для отрицания
    /// </summary>
    public class NegateBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Конвертация
        /// </summary>
        /// <param name="value">Значение, которое нужно сконвертировать</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing cast: the value must be a bool, and null throws.
            return !(bool)value;
        }

        /// <summary>
        /// Обратная конвертация
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Same negation as Convert, so a round trip restores the original value.
            return !(bool)value;
        }
    }
}
