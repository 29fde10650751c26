using System;
using Welnolin.SmartCitySpace.Localization;

namespace Welnolin.SmartCitySpace.Models
{
    /// <summary>
    /// Обращение граждан
    /// </summary>
    public class Appeal : IId
    {
        /// <summary>
        /// Messages of 140 characters or more are cut to 140 and get "...", so the shown text can
        /// reach 143.
        /// </summary>
        private const int ELIPSIS_LIMIT = 140;

        /// <summary>
        /// Guid or string representation of a Number
        /// </summary>
        public string AppealNumber { get; set; }

        /// <summary>
        /// Display number
        /// </summary>
        public string DisplayNumber { get; set; }

        /// <summary>
        /// Тема обращения
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Дата обращения
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// ФИО гражданина
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Адрес
        /// </summary>
        public string UserAddress { get; set; }

        /// <summary>
        /// UserRealtyNumber
        /// </summary>
        public string UserRealtyNumber { get; set; }

        /// <summary>
        /// AccountNumber
        /// </summary>
        public string AccountNumber { get; set; }

        /// <summary>
        /// Статус ("в обработке", "обработано" и т.д.)
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Ключевое слово для статуса
        /// </summary>
        public string StatusToken { get; set; }
        
        /// <summary>
        /// Количество неотвеченных сообщений
        /// </summary>
        public int UncheckedMessageCount { get; set; }

        /// <summary>
        /// Начало заявки или сообщения
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Дата создания последнего ответа на обращение
        /// (может быть пустой строкой, если на обращение не было отправлено ни одного ответа)
        /// </summary>
        public string LastAnswerTime { get; set; }

        //##########################################################################################################################

        /// <summary>
        /// Идентификационный номер (AppealNumber)
        /// </summary>
        public string Id
        {
            // Id mirrors AppealNumber and has no setter; set AppealNumber to change it.
            get
            {
                // May be null when AppealNumber is not set.
                return AppealNumber;
            }
        }

        /// <summary>
        /// Текст сообщения ограниченной длины
        /// </summary>
        public string TextEllipsized
        {
            get
            {
                // Null and empty messages both show as an empty string.
                if (string.IsNullOrEmpty(Message))
                    return string.Empty;
                
                // Exactly 140 characters is not under the limit, so such a message is cut too and
                // gains "...".
                if (Message.Length < ELIPSIS_LIMIT)
                    return Message;
                else
                    return Message.Substring(0, ELIPSIS_LIMIT) + "...";
            }
        }

        /// <summary>
        /// Цвет статуса
        /// </summary>
        public string StatusColor
        {
            // Statuses other than the two tokens below, including null, stay grey.
            get
            {
                var color = "#CCCCCC";

                // Compared case-sensitively against StatusToken, not the display Status text.
                switch (StatusToken)
                {
                    case "CREATED":
                        color = "#13BF94";
                        break;

                    case "AT_WORK":
                        color = "#F4B005";
                        break;
                }

                return color;
            }
        }

        /// <summary>
        /// Дата создания обращения (форматированная для конкретной локали)
        /// </summary>
        public string DateTimeString
        {
            get
            {
                // Short date only; the time of the appeal is not shown.
                return Date.ToString("d", Text.GetCurrentCultureInfo());
            }
        }
    }
}
