/*
 * A notification as received: text in plain, short and HTML forms, icon hints, an outer link,
 * importance and viewed flags, an optional validity window and an account id, with IId satisfied
 * through Id.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork.Converters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class NotificationDto : IId
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string ShortText { get; set; }
        public string HtmlText { get; set; }
        public string Icon { get; set; }
        public string IconColor { get; set; }
        public string OuterLink { get; set; }
        /// <summary>
        /// MetaData is a plain string; Metadata below is the structured form, and the two are
        /// separate properties.
        /// </summary>
        public string MetaData { get; set; }

        public bool IsImportant { get; set; }
        public bool IsViewed { get; set; }

        /// <summary>
        /// Both dates are nullable and read by Iso8601JavaDateTimeConverter, so a notification may
        /// lack a start, an end or both.
        /// </summary>
        [JsonConverter(typeof(Iso8601JavaDateTimeConverter))]
        public DateTime? StartDate { get; set; }

        [JsonConverter(typeof(Iso8601JavaDateTimeConverter))]
        public DateTime? EndDate { get; set; }

        public string AccountVerCommonId { get; set; }

        public NotificationMetadata Metadata { get; set; }
    }

    /// <summary>
    /// Structured metadata: an action name and a string-to-string map of values for it.
    /// </summary>
    public class NotificationMetadata
    {
        public string Action { get; set; }
        public Dictionary<string, string> Data { get; set; }
    }
}
