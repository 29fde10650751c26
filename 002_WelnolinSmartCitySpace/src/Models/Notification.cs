using System;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Models
{
    /// <summary>
    /// Уведомление
    /// </summary>
    public class Notification : INotification, IId
    {
        /// <summary>
        /// Заголовок
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// Текст
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Текст с поддержкой тегов (HTML) (может быть пустым значением)
        /// </summary>
        public string HtmlText { get; set; }

        /// <summary>
        /// Юникодовый символ иконки обернутый в #xF196; (например, #xF098;, #xf103;, #xf086;) (может быть пустым значением)
        /// </summary>
        public string UnicodeIcon { get; set; }

        /// <summary>
        /// Прочитано ли сообщение?
        /// </summary>
        public bool IsRead { get; set; }

        /// <summary>
        /// Дата сообщения
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Важно ли сообщение
        /// </summary>
        public bool IsUrgent { get; set; }

        //##########################################################################################################################
        
        /// <summary>
        /// Дата сообщения для отображения (специально отображается на интерфейсе и различается в зависимости от культуры)
        /// </summary>
        public string DateTimeString
        {
            get
            {
                // General format: short date plus short time in the current culture.
                return DateTime.ToString("g", Localization.Text.GetCurrentCultureInfo());
            }
        }

        /// <summary>
        /// Парсинг Unicode иконки
        /// </summary>
        public string ParsedUnicodeIcon
        {
            get
            {
                // UnicodeIcon may be empty or null; the extension method receives it as is.
                return UnicodeIcon.ParseAsUnicodeIcon();
            }
        }

        /// <summary>
        /// Вес шрифта зависит от того, прочитано оно или нет
        /// </summary>
        public FontAttributes IsReadFontWeight
        {
            get
            {
                // Unread notifications are bold.
                return IsRead ? FontAttributes.None : FontAttributes.Bold;
            }
        }

        /// <summary>
        /// Сообщение НЕ прочитано (true - новое, false - прочитанное)
        /// </summary>
        public bool IsNotRead
        {
            get 
            {
                return !IsRead;
            }
        }

        /// <summary>
        /// URI или пустое значение
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// ИдентификаторGUID сообщения
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Цвет сообщения 
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Цвет иконки на основе внутреннего hex-цвета
        /// </summary>
        public Xamarin.Forms.Color ColorValue
        {
            get
            {
                // Gray is the fallback when Color cannot be parsed.
                var color = Xamarin.Forms.Color.Gray;

                try
                {
                    // A null Color throws on Replace and is caught, so it also ends in gray.
                    color = Xamarin.Forms.Color.FromHex(Color.Replace("#", ""));
                }
                catch(Exception e)
                {
                    // Errors are logged and not rethrown, so this getter never throws for bad
                    // colour text.
                    App.RegisterException(e);
                }

                return color;
            }
        }

        /// <summary>
        /// Цвет иконки
        /// </summary>
        public Xamarin.Forms.Color IconColorValue
        {
            get
            {
                // Read notifications get an icon colour at brightness 0.5.
                return IsRead ? General.ChangeColorBrightness(ColorValue, 0.5f) : ColorValue;
            }
        }

        /// <summary>
        /// светлый цвет на основе внутреннего hex-цвета
        /// </summary>
        public Xamarin.Forms.Color LightColorValue
        {
            get
            {
                // Only urgent notifications get a tinted background at 0.9; others are white.
                return IsUrgent ? General.ChangeColorBrightness(ColorValue, 0.9f) : Xamarin.Forms.Color.White;
            }
        }

        /// <summary>
        /// текст сообщения, если оно слишкий длинное
        /// </summary>
        public string TextEllipsized
        {
            get
            {
                // Text is passed to Ellipsis without a null check.
                return Text.Ellipsis(ELIPSIS_LIMIT);
            }
        }

        /// <summary>
        /// Metadata
        /// </summary>
        public NotificationMetadata Metadata
        {
            get;
            // Settable only inside the assembly.
            internal set;
        }

        /// <summary>
        /// Корректны ли метаданные (задано действие и данные)
        /// </summary>
        public bool IsValidMetadata
        {
            get
            {
                // Valid only with a non-empty action and a non-null data dictionary.
                return Metadata != null &&
                       !string.IsNullOrEmpty(Metadata.Action) &&
                       Metadata.Data != null;
            }
        }

        /// <summary>
        /// Извлекает значение из метаданных, если действие совпадает и ключ найден
        /// </summary>
        /// <param name="action">Действие</param>
        /// <param name="key">Ключ</param>
        /// <param name="value">Найденное значение или пустая строка</param>
        /// <returns>true, если значение найдено</returns>
        public bool TryGetMetadata(string action, string key, out string value)
        {
            // value is always set, empty on every failure path.
            value = string.Empty;
            if (!IsValidMetadata) return false;
            // Action compare is ordinal and case-sensitive; key lookup follows the dictionary's
            // comparer.
            if (Metadata.Action.Equals(action) && Metadata.Data.ContainsKey(key))
            {
                value = Metadata.Data[key];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Задано ли в метаданных указанное действие
        /// </summary>
        /// <param name="action">Действие</param>
        /// <returns>true, если действие совпадает</returns>
        public bool HasAction(string action)
        {
            // Invalid metadata means no action matches, even when the action argument is null.
            if (!IsValidMetadata) return false;
            // Ordinal, case-sensitive comparison.
            if (Metadata.Action.Equals(action))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Action
        /// </summary>
        public bool ActionAvailable
        {
            get
            {
                // "NO_ACTION" is valid metadata that still offers no action.
                return IsValidMetadata && !Metadata.Action.Equals("NO_ACTION");
            }
        }

        /// <summary>
        /// Action
        /// </summary>
        public string ActionText
        {
            get
            {
                // Empty when there is no usable action.
                if (!ActionAvailable) return string.Empty;

                // The action string itself is the localisation key.
                return Localization.Text.Get(Metadata.Action, Lan.CURRENT);
            }
        }

        /// <summary>
        /// Можно ли удалить уведомление
        /// </summary>
        public bool CanDelete
        {
            get
            {
                // Urgent notifications cannot be deleted.
                return !IsUrgent;
            }
        }

        /// <summary>
        /// Maximum text length passed to Ellipsis.
        /// </summary>
        private const int ELIPSIS_LIMIT = 140;
    }
}
