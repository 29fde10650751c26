using Welnolin.SmartCitySpace.Localization;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views.Converters
{
    /// <summary>
    /// Конвертер, отображающий дату в необходимом формате
    /// </summary>
    public class DateTimeConverter : IValueConverter
    {
        /// <summary>
        /// Конвертация времени
        /// </summary>
        /// <param name="value">Время</param>
        /// <param name="targetType"></param>
        /// <param name="parameter">Формат отображения. Если отсутствует - используем формат по умолчанию</param>
        /// <param name="culture"></param>
        /// <returns>Строковое представление для вывода</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing cast: a null or non-DateTime value throws instead of producing text.
            var time = (DateTime)value;
            // Any parameter that is not a string, including null, falls back to the culture's
            // default date and time pattern.
            if (!(parameter is string))
            {
                return time.ToString(Text.GetCurrentCultureInfo());
            }

            // Culture comes from Text.GetCurrentCultureInfo, not from the binding's culture
            // argument.
            return time.ToString((string)parameter, Text.GetCurrentCultureInfo());
        }

        /// <summary>
        /// Обратная конвертация
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
