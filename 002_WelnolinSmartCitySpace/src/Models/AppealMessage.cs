using System;
using System.Collections.Generic;
using Welnolin.SmartCitySpace.Localization;

namespace Welnolin.SmartCitySpace.Models
{
    /// <summary>
    /// Сообщение обращения
    /// </summary>
    public class AppealMessage : IId
    {
        /// <summary>
        /// Текст сообщения
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Дата создания сообщения
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// ФИО отправителя
        /// </summary>
        public string FioUser { get; set; }

        /// <summary>
        /// Дата прочтения пользователем
        /// </summary>
        public DateTime ReadDate { get; set; }

        /// <summary>
        /// Сообщение прочитано?
        /// </summary>
        public bool IsReaded { get; set; }

        /// <summary>
        /// true if the message is sent by current user
        /// </summary>
        public bool IsOutgoingMessage { get; set; }

        /// <summary>
        /// Id of the message
        /// </summary>
        public long MessageId { get; set; }

        /// <summary>
        /// Список файлов, прикрепленных к сообщению
        /// </summary>
        public List<FileInfo> Files { get; set; }
        
        //##########################################################################################################################

        /// <summary>
        /// Идентификационный номер (MessageId)
        /// </summary>
        public string Id
        {
            get
            {
                // Id is the numeric MessageId as text, so an unset id reads "0".
                return MessageId.ToString();
            }
        }

        /// <summary>
        /// Есть ли к сообщению привязанные файлы
        /// </summary>
        public bool HasFiles
        {
            get
            {
                // Null and empty lists both count as no files.
                return Files != null && Files.Count > 0;
            }
        }

        /// <summary>
        /// Дата сообщения (форматированная для конкретной локали)
        /// </summary>
        public string DateTimeString
        {
            get
            {
                // General format with short date and short time, in the current culture.
                return CreateDate.ToString("g", Text.GetCurrentCultureInfo());
            }
        }
    }
}
