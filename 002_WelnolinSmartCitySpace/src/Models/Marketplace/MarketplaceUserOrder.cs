/*
 * User's order for a marketplace service. Dates and times are kept as strings exactly as received,
 * and the order status is turned into a display color.
 */
namespace Welnolin.SmartCitySpace.Models.Marketplace
{
    public class MarketplaceUserOrder
    {
        public int Id { get; set; }
        public int ServiceId { get; set; }
        public string ServiceTitle { get; set; }
        public string UserIdentity { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }

        public double Price { get; set; }
        public string OrderCreatedDateTime { get; set; }
        public string PreferredDate { get; set; }
        public string PreferredTime { get; set; }
        public string AppointedDateTime { get; set; }
        public string Comment { get; set; }
        public string Status { get; set; }
        public string StatusToken { get; set; }
        /// <summary>
        /// Maps StatusToken to a hex color. ACCEPTED, NEW and REOPENED share #13BF94,
        /// WORKER_ASSIGNED and DELAYED_EXECUTION share #F4B005, and CLOSED gets #2267C0. Any other
        /// token, including null, matches no case and keeps #CCCCCC.
        /// </summary>
        public string StatusColor
        {
            get
            {
                string color = "#CCCCCC";
                switch (StatusToken)
                {
                    case "ACCEPTED":
                        color = "#13BF94";
                        break;
                    case "NEW":
                        color = "#13BF94";
                        break;
                    case "REOPENED":
                        color = "#13BF94";
                        break;
                    case "WORKER_ASSIGNED":
                        color = "#F4B005";
                        break;
                    case "DELAYED_EXECUTION":
                        color = "#F4B005";
                        break;
                    case "CLOSED":
                        color = "#2267C0";
                        break;
                }
                return color;
            }
        }
        /// <summary>
        /// Only checks that some text is present. It does not check that the text parses as a date.
        /// </summary>
        public bool AppointedDatetimeValid => !string.IsNullOrWhiteSpace(AppointedDateTime);
        /// <summary>
        /// Zero or negative prices count as not valid.
        /// </summary>
        public bool PriceValid => Price > 0;
    }
}
