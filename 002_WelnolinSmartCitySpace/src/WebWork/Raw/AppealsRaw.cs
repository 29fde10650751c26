/*
 * Plain data shapes for appeals and their message threads: an appeal summary, the fields posted to
 * open an appeal, single thread messages with attached file descriptions, a wrapper grouping the
 * messages of one appeal, and the body posted to reply to it. Apart from the converter attribute
 * on Date and the wrapper's pre-filled list, the classes hold no logic. Property names and casing
 * on the wire depend on the serializer settings of whoever reads or writes them.
 */
using Welnolin.SmartCitySpace.WebWork.Converters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class AppealDto
    {
        public string AppealNumber { get; set; }
        public string DisplayNumber { get; set; }
        public string Subject { get; set; }
        /// <summary>
        /// DateString keeps the text form of the date next to the parsed Date below; nothing here
        /// keeps the two in step.
        /// </summary>
        public string DateString { get; set; }

        /// <summary>
        /// Date is read by Iso8601JavaDateTimeConverter rather than the serializer's built-in date
        /// parsing.
        /// </summary>
        [JsonConverter(typeof(Iso8601JavaDateTimeConverter))]
        public DateTime Date { get; set; }
        public string UserName { get; set; }
        public string UserAddress { get; set; }
        public string UserRealtyNumber { get; set; }
        public string AccountNumber { get; set; }
        public string Status { get; set; }
        public string StatusToken { get; set; }
        public int UncheckedMessageCount { get; set; }
        public string Message { get; set; }
        public string LastAnswerTime { get; set; }
    }

    // Для конструирования
    public class AppealPostDto
    {
        public string RealtyId { get; set; }
        public string AccountId { get; set; }
        public string Subject { get; set; }
        public string MessageBody { get; set; }
    }

    public class AppealMessageDto
    {
        public string Message { get; set; }
        public DateTime CreateDate { get; set; }

        public string FioUser { get; set; }
        public DateTime ReadDate { get; set; }
        public bool Readed { get; set; }
        public bool ReaderMessage { get; set; }
        public long MessageId { get; set; }
        /// <summary>
        /// Files has no initializer, so it stays null when the JSON has no files member.
        /// </summary>
        public List<FileInfoDto> Files { get; set; }
    }

    public class FileInfoDto
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public long Size { get; set; }
        public long FileInfoId { get; set; }
        public string Path { get; set; }
    }

    public class AppealMessagesDtoWrapper
    {
        public string AppealId { get; set; }
        /// <summary>
        /// Starting with an empty list means a response without this member leaves an empty list
        /// instead of null, so callers can enumerate it directly.
        /// </summary>
        public List<AppealMessageDto> AppealMessages { get; set; } = new List<AppealMessageDto>();
    }

    public class AppealMessagePostDto
    {
        public string Message { get; set; }
        public string AppealId { get; set; }
    }
}
