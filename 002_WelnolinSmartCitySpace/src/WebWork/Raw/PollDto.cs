/*
 * Json.NET model of a poll with its questions and attached document links. The date fields use
 * Iso8601JavaDateTimeConverter and are nullable, so a missing date stays null.
 */
using Welnolin.SmartCitySpace.Localization;
using System;
using System.Collections.Generic;
using Welnolin.SmartCitySpace.WebWork.Converters;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class PollDto
    {
        public long Id { get; set; }
        public string Name { get; set; }

        public string Description { get; set; }
        public bool Active { get; set; }
        public string UnicodeIcon { get; set; }
        public string Color { get; set; }
        
        /// <summary>
        /// The same converter is applied to all four dates, so they share one text format.
        /// </summary>
        [JsonConverter(typeof(Iso8601JavaDateTimeConverter))]
        public DateTime? CreatedAt { get; set; }
        
        [JsonConverter(typeof(Iso8601JavaDateTimeConverter))]
        public DateTime? ActivatedAt { get; set; }
        
        [JsonConverter(typeof(Iso8601JavaDateTimeConverter))]
        public DateTime? DeactivatedAt { get; set; }
        public bool Answered { get; set; }
        
        [JsonConverter(typeof(Iso8601JavaDateTimeConverter))]
        public DateTime? AnsweredDate { get; set; }
        public string PollResultType { get; set; }

        /// <summary>
        /// Both lists start empty, so a response that omits questions or urls still gives an empty
        /// list rather than null.
        /// </summary>
        public IList<PollQuestionDto> Questions { get; set; } = new List<PollQuestionDto>();
        public IList<DocumentDto> Urls { get; set; } = new List<DocumentDto>();
    }
}
