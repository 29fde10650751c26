using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Windows.Input;
using Welnolin.SmartCitySpace.Applied;
using System;
using Xamarin.Essentials;
using System.Globalization;

namespace Welnolin.SmartCitySpace.Views.Converters
{
    /// <summary>
    /// Конвертирует строку с тэгами в FormattedString для label
    /// </summary>
    public class HtmlLabelConverter : IValueConverter
    {
        /// <summary>
        /// Команда навигации по ссылке
        /// </summary>
        private ICommand _navigationCommand = new Command<string>(
            (url) => {
                // A relative or malformed link is ignored, so only absolute addresses are
                // opened.
                if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
                {
                    Launcher.OpenAsync(uri);
                }
            });

        /// <summary>
        /// Конструктор
        /// </summary>
        public HtmlLabelConverter()
        {
            // Default link colour, used until a DynamicResource parameter supplies a Color.
            Color = Color.Blue;
        }

        /// <summary>
        /// Конвертация
        /// </summary>
        /// <param name="value">Текст</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = new FormattedString();

            // A DynamicResource parameter is looked up by key in application resources, and a
            // missing key throws. The colour is stored on the converter instance, so it carries
            // over to later conversions by the same converter.
            if (parameter is DynamicResource res)
            {
                var val = Application.Current.Resources[res.Key];
                if (val is Color c)
                {
                    this.Color = c;
                }
            }

            var hrefParser = new HrefParser();
            // The value must be a string; each parsed section becomes one span, in order.
            foreach (var segment in hrefParser.ProcessString((string)value))
            {
                text.Spans.Add(CreateSpan(segment, this.Color));
            }
            
            return text;
        }

        /// <summary>
        /// Конвертировать Href в ссылку
        /// </summary>
        /// <param name="section">Секция, которую нужно конвертировать</param>
        /// <param name="color">Цвет</param>
        /// <returns>Конвертированная секция</returns>
        private Span CreateSpan(StringSection section, Color color)
        {
            var span = new Span { Text = section.Text };
            // Only sections with a non-empty link get the tap command, the colour and the
            // underline. Plain text keeps the label's own style.
            if (!string.IsNullOrEmpty(section.Link))
            {
                span.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = _navigationCommand,
                    CommandParameter = section.Link
                });
                span.TextColor = color;
                span.TextDecorations = TextDecorations.Underline;
            }
            return span;
        }

        /// <summary>
        /// Цвет вывода
        /// </summary>
        Color Color { get; set; }

        /// <summary>
        /// Обратная конвертация
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
