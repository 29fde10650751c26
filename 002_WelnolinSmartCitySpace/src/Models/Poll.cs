/*
 * Poll shown to the user, with its questions, attached documents, color, icon and answer state.
 * When statistics are available depends on ResultType, whether the user answered, and whether
 * DeactivatedAt has passed by local time. The string properties build Russian status texts from
 * these same checks.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Models
{
    public class Poll : IId
    {
        /// <summary>
        /// Question type tokens that PollQuestion's IsInput, IsMultilineInput, IsRadio and IsScale
        /// compare against.
        /// </summary>
        public const string MULTILINE_INPUT = "MULTILINE_INPUT";
        public const string INPUT = "INPUT";
        public const string RADIO = "RADIO";
        public const string SCALE = "SCALE";
        
        /// <summary>
        /// ResultType values read by StatisticsAvailable and ResultsString.
        /// </summary>
        public const string IMMEDIATE = "IMMEDIATE";
        public const string AFTER_DEACTIVATION_DATE = "AFTER_DEACTIVATION_DATE";
        public const string NEVER = "NEVER";

        const int ELIPSIS_LIMIT = 140;

        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public string UnicodeIcon { get; set; }
        public string Color { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? DeactivatedAt { get; set; }
        public DateTime ActivatedAt { get; set; }

        public bool Answered { get; set; }
        public DateTime AnsweredDate { get; set; }
        public string ResultType { get; set; }

        public List<PollQuestion> Questions { get; set; } = new List<PollQuestion>();
        public List<Document> Documents { get; set; } = new List<Document>();

        public string DescriptionEllipsized => StringExtentions.Ellipsis(Description, ELIPSIS_LIMIT);
        /// <summary>
        /// Strips "#" and parses the rest as hex. Any exception, including the one from calling
        /// Replace on a null Color, falls back to Gray.
        /// </summary>
        public Xamarin.Forms.Color ColorValue
        {
            get
            {
                try
                {
                    return Xamarin.Forms.Color.FromHex(Color.Replace("#",""));
                }
                catch (Exception)
                {
                    return Xamarin.Forms.Color.Gray;
                }
            }
        }

        /// <summary>
        /// Unanswered polls are shown in bold.
        /// </summary>
        public FontAttributes IsReadFontWeight => Answered ? FontAttributes.None : FontAttributes.Bold;

        public string ParsedUnicodeIcon => UnicodeIcon.ParseAsUnicodeIcon();
        public bool NotAnswered => !Answered;
        /// <summary>
        /// Compares local DateTime.Now to DeactivatedAt. A poll with no deactivation date is never
        /// treated as ended.
        /// </summary>
        public bool IsEnded => DeactivatedAt.HasValue ? DateTime.Now >= DeactivatedAt.Value : false;

        /// <summary>
        /// Traced cases: answered IMMEDIATE gives true at once. Unanswered and still open gives
        /// false. Any ended poll gives true, whether or not it was answered and whatever its
        /// ResultType, including NEVER.
        /// </summary>
        public bool StatisticsAvailable
        {
            get
            {
                //после того как ответил, и результаты сразу доступны
                if (Answered && ResultType == IMMEDIATE)
                {
                    return true;
                }
                // после того как ответил и голосование закончено
                if (Answered && ResultType == AFTER_DEACTIVATION_DATE && IsEnded)
                {
                    return true;
                }
                // не ответил, но опрос закончен
                if (IsEnded)
                {
                    return true;
                }
                return false;
            }
        }
        public string DateTimeString => CreatedAt.ToString("d", Localization.Text.GetCurrentCultureInfo());
        /// <summary>
        /// Without DeactivatedAt, the poll is described as ongoing.
        /// </summary>
        public string UntilDateTimeString => DeactivatedAt.HasValue ? $"Ответы принимаются до {DeactivatedAt.Value.ToString("d", Localization.Text.GetCurrentCultureInfo())}" : "Голосование продолжается";
        /// <summary>
        /// An answered, open poll with AFTER_DEACTIVATION_DATE and a date says when results open.
        /// An ended poll says when voting closed; reading DeactivatedAt.Value there cannot fail,
        /// because IsEnded is true only when a date exists. All other cases give an empty string.
        /// </summary>
        public string ResultsString
        {
            get
            {
                if (Answered && !IsEnded)
                {
                    if (ResultType == Poll.AFTER_DEACTIVATION_DATE)
                    {
                        if (DeactivatedAt.HasValue)
                        {
                            return $"Результаты доступны после {DeactivatedAt.Value.ToString("d", Localization.Text.GetCurrentCultureInfo())}";
                        }
                    }
                }
                else if (IsEnded)
                {
                    return $"Голосование завершено {DeactivatedAt.Value.ToString("d", Localization.Text.GetCurrentCultureInfo())}";
                }
                return "";
            }
        }
        public string AnsweredDateTimeString => AnsweredDate.ToString("d", Localization.Text.GetCurrentCultureInfo());
        /// <summary>
        /// Puts the localized POLL_ANSWERED text before the short date of the answer.
        /// </summary>
        public string AnsweredStatus => $"{Localization.Text.Get(Localization.TT.POLL_ANSWERED)} {AnsweredDateTimeString}";
    }
}
