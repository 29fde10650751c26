using System;
using Welnolin.SmartCitySpace.Localization;

namespace Welnolin.SmartCitySpace.Models
{
    /// <summary>
    /// Медиаконтент
    /// </summary>
    public class Media : IId
    {
        /// <summary>
        /// Идентификатор медиаконтента Guid
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Заголовок
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Текст
        /// </summary>
        public string Teaser { get; set; }

        /// <summary>
        /// True - прочитан. False - не прочитан. 
        /// </summary>
        public bool IsRead { get; set; }

        /// <summary>
        /// Дата
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Тип (text/html, text, image, video и т.п.)
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Инкрементный ID
        /// </summary>
        public long IncrementId { get; set; }

        /// <summary>
        /// Превью изображения (ссылка)
        /// </summary>
        public string PreviewImageUrl { get; set; }

        /// <summary>
        /// Ссылка
        /// </summary>
        public string Url { get; set; }

        //##########################################################################################################################

        /// <summary>
        /// Дата сообщения для отображения (специально отображается на интерфейсе и различается в зависимости от культуры)
        /// </summary>
        public string DateTimeString
        {
            // Short date only, in the current culture.
            get
            {
                return DateTime.ToString("d", Text.GetCurrentCultureInfo());
            }
        }

        /// <summary>
        /// Сообщение НЕ прочитано (true - новое, false - прочитанное)
        /// </summary>
        public bool IsNotRead
        {
            get 
            {
                // Inverse of IsRead for bindings that show the unread state.
                return !IsRead;
            }
        }

        /// <summary>
        /// текст сообщения, если оно слишкий длинное
        /// </summary>
        public string TeaserEllipsized
        {
            get
            {
                // Teaser is used without a null check; the Ellipsis extension gets it as given.
                return Teaser.Ellipsis(ELIPSIS_LIMIT);
            }
        }

        /// <summary>
        /// Maximum teaser length passed to Ellipsis.
        /// </summary>
        private const int ELIPSIS_LIMIT = 140;
    }
}
