/*
 * Json.NET model of poll results. PollStatisticsDto holds per-question statistics, and each
 * question carries scale or radio details depending on its Type. Computed properties marked
 * JsonIgnore derive display values and are never read from or written to JSON.
 */
using System;
using System.Collections.Generic;
using Welnolin.SmartCitySpace.WebWork.Converters;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class PollStatisticsDto
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }
        public string UnicodeIcon { get; set; }
        public string Color { get; set; }

        [JsonConverter(typeof(Iso8601JavaDateTimeConverter))]
        public DateTime? CreatedAt { get; set; }

        [JsonConverter(typeof(Iso8601JavaDateTimeConverter))]
        public DateTime? ActivatedAt { get; set; }

        public IList<PollQuestionStatisticsDto> QuestionStatistics { get; set; } = new List<PollQuestionStatisticsDto>();
    }

    public class PollQuestionStatisticsDto
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsCompulsory { get; set; }
        public string Type { get; set; }
        public double AverageScale { get; set; }
        
        /// <summary>
        /// Case-sensitive ordinal comparisons against fixed codes, so a null or lowercase Type
        /// makes all four flags false. At most one flag can be true.
        /// </summary>
        [JsonIgnore]
        public bool IsInput => "INPUT".Equals(Type);
        [JsonIgnore]
        public bool IsMultilineInput => "MULTILINE_INPUT".Equals(Type);
        [JsonIgnore]
        public bool IsRadio => "RADIO".Equals(Type);
        [JsonIgnore]
        public bool IsScale => "SCALE".Equals(Type);
        
        public string UserTextAnswer { get; set; }
        [JsonIgnore]
        public string ReadonlyUserInput => Localization.Text.Get(Localization.TT.YOUR_ANSWER, Localization.Lan.CURRENT) + ": " + UserTextAnswer;

        public List<PollScaleDetailsDto> ScaleDetails { get; set; } = new List<PollScaleDetailsDto>();
        public List<PollRadioDetailsDto> RadioDetails { get; set; } = new List<PollRadioDetailsDto>();
    }

    /// <summary>
    /// Votes for one radio answer choice of a question.
    /// </summary>
    public class PollRadioDetailsDto
    {
        public long PollQuestionId { get; set; }
        public int TotalVotes { get; set; }
        public double Percentage { get; set; }
        public long PollAnswerChoiceId { get; set; }
        public string PollAnswerChoiceText { get; set; }
        
        /// <summary>
        /// Percentage is a fraction: 0.25 gives "25%", and zero or a negative value gives an empty
        /// string. The double is printed with the current culture and no rounding, so some
        /// fractions show many digits.
        /// </summary>
        [JsonIgnore]
        public string PercentageString => Percentage <= 0
            ? string.Empty
            : (Percentage * 100) + "%";
    }
    
    /// <summary>
    /// Votes for one rating value of a scale question. Its PercentageString follows the same
    /// formula as the radio details.
    /// </summary>
    public class PollScaleDetailsDto
    {
        public long Rating { get; set; }
        public long VotesCount { get; set; }
        public double Percentage { get; set; }
        
        [JsonIgnore]
        public string PercentageString => Percentage <= 0
            ? string.Empty
            : (Percentage * 100) + "%";
    }
}
