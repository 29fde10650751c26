/*
 * Service request (problem report) as received from the server. Newtonsoft.Json deserializes it,
 * with a custom converter for the desired and execution dates. The computed properties derive the
 * status color, rating prompts, localized status and date strings, and the porch and floor text
 * from StatusToken and the raw fields.
 */
using Welnolin.SmartCitySpace.Localization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Welnolin.SmartCitySpace.Models
{
    public class ProblemRequest : IId
    {
        const int ELIPSIS_LIMIT = 140;
        public string ProblemRequestNumber { get; set; }
        public string DisplayNumber { get; set; }
        public string Comment { get; set; }
        public string AccountNumber { get; set; }
        public ProblemType ProblemType { get; set; }

        /// <summary>
        /// DesiredDatetime and ExecutionDatetime go through SmartDateTimeJsonConverter.
        /// CreateDatetime uses Newtonsoft's default date handling.
        /// </summary>
        [JsonConverter(typeof(SmartDateTimeJsonConverter))]
        public DateTime DesiredDatetime { get; set; }
        public DateTime CreateDatetime { get; set; }

        [JsonConverter(typeof(SmartDateTimeJsonConverter))]
        public DateTime? ExecutionDatetime { get; set; }
        public string PorchNumber { get; set; }
        public string FloorNumber { get; set; }
        public string AccountExternalId { get; set; }
        public string RealtyExternalId { get; set; }
        public string Phone { get; set; }
        public string StatusToken { get; set; }
        /// <summary>
        /// No initializer, so this is null unless it is set or deserialized.
        /// </summary>
        public List<string> DocumentUrls { get; set; }
        public bool Active { get; set; }

        public int? Rating { get; set; }
        public string RatingComment { get; set; }
        public string DispatcherComment { get; set; }
        public string PlannedVisitDatetimeString { get; set; }
        public string ExternalId { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// Kept as a string, not a bool.
        /// </summary>
        public string IsConfirmedByUser { get; set; }
        public string EmployeeName { get; set; }

        public string TextEllipsized => StringExtentions.Ellipsis(Comment, ELIPSIS_LIMIT);
        /// <summary>
        /// NEW gives #13BF94, EMPLOYEE_ASSIGNED gives #F4B005 and DONE gives #2267C0. Any other
        /// token, including null, gives #CCCCCC.
        /// </summary>
        public string StatusColor
        {
            get
            {
                string color = "#CCCCCC";
                switch (StatusToken)
                {
                    case "NEW":
                        color = "#13BF94";
                        break;
                    case "EMPLOYEE_ASSIGNED":
                        color = "#F4B005";
                        break;
                    case "DONE":
                        color = "#2267C0";
                        break;
                }
                return color;
            }
        }
        /// <summary>
        /// Rating is offered only for requests with status DONE.
        /// </summary>
        public bool RatingAvailable
        {
            get
            {
                if (StatusToken == "DONE")
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// A DONE request with no Rating yet shows the "awaiting rating" text. RatingIsNotSet below
        /// checks the same condition as a bool.
        /// </summary>
        public string RatingStatus
        {
            get
            {
                if (StatusToken == "DONE" && !Rating.HasValue)
                {
                    return "Ожидается оценка";
                }
                return "";
            }
        }
        public bool RatingIsNotSet => StatusToken == "DONE" && !Rating.HasValue;
        /// <summary>
        /// Uses StatusToken itself as the lookup key for the current language's text.
        /// </summary>
        public string Status => Text.Get(StatusToken, Localization.Lan.CURRENT);
        public string DateString => CreateDatetime.ToString("d", Localization.Text.GetCurrentCultureInfo());
        public string DateTimeString => CreateDatetime.ToString("g", Localization.Text.GetCurrentCultureInfo());
        /// <summary>
        /// Null when ExecutionDatetime is not set.
        /// </summary>
        public string ExecutionDateTimeString => ExecutionDatetime?.ToString("g", Localization.Text.GetCurrentCultureInfo());
        public bool ExecutionDatetimeValid => ExecutionDatetime.HasValue;
        /// <summary>
        /// A null ProblemType makes the comparison null == "COMMON", which is false.
        /// </summary>
        public bool IsCommon => ProblemType?.ProblemPlaceType == "COMMON";
        /// <summary>
        /// Needs both values to be non-null, though empty strings pass. For example, "3" and "5"
        /// give "3,  5" with two spaces. If either value is null the result is "-".
        /// </summary>
        public string PorchFloor
        {
            get
            {
                if (PorchNumber != null && FloorNumber != null)
                {
                    return $"{PorchNumber},  {FloorNumber}";
                }
                return "-";
            }
        }
        public bool DispatcherCommentIsSet => !string.IsNullOrWhiteSpace(DispatcherComment);
        public bool EmployeeNameIsSet => !string.IsNullOrWhiteSpace(EmployeeName);
        public bool PlannedVisitDatetimeStringIsSet => !string.IsNullOrWhiteSpace(PlannedVisitDatetimeString);
    }
}
