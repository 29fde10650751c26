/*
 * Payment record for the history list. The constructor fixes CurrencySymbol to the Russian default
 * text of TT.RUBLE whatever the current language is. The display properties format Amount and
 * DateTime through the current culture from Localization.Text.
 */
using Welnolin.SmartCitySpace.Localization;
using System;
using static Welnolin.SmartCitySpace.Localization.Extensions;

namespace Welnolin.SmartCitySpace.Models
{
    public class PaymentHistory : IPaymentHistory, IId, ICurrency
    {
        public double Amount { get; set; }
        public DateTime DateTime { get; set; }
        public bool IsConfirmed { get; set; }
        public string Title { get; set; }
        public string Id { get; set; }

        /// <summary>
        /// CurrencySymbol ends up null if TT.RUBLE has no DefaultTextAttribute, and the sum text
        /// then ends with a trailing space.
        /// </summary>
        public PaymentHistory()
        {
            CurrencySymbol = TT.RUBLE.Default(Lan.RU);
        }

        public bool NotIsConfirmed => !IsConfirmed;
        public string SumAndCurrencyLocalized => $"{Text.GetMoneyAmountLocalized(Amount)} {CurrencySymbol}";
        public string SumLocalized => Text.GetMoneyAmountLocalized(Amount);
        /// <summary>
        /// "d" gives the culture's short date. "g" gives short date plus short time.
        /// </summary>
        public string ShortDateLocalized => DateTime.ToString("d", Text.GetCurrentCultureInfo());
        public string DateLocalized => DateTime.ToString("g", Text.GetCurrentCultureInfo());

        public string CurrencySymbol { get; set; }
    }
}
