using System;
using Welnolin.SmartCitySpace.Localization;

namespace Welnolin.SmartCitySpace.Models
{
    /// <summary>
    /// Элемент истории начислений
    /// </summary>
    public class BillHistory : IBillHistory, IId, ICurrency
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public BillHistory()
        {
            // The symbol is always taken in Russian, unlike Account, which follows the current
            // language.
            CurrencySymbol = Localization.Extensions.Default(TT.RUBLE, Localization.Lan.RU); //всегда русский
        }

        /// <summary>
        /// Сумма начислений, BigDecimal(10, 2)
        /// </summary>
        public double Amount { get; set; }

        /// <summary>
        /// Дата формирования квитанции (или начисления), дата
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// ссылка на квитанцию (может быть пустым)
        /// </summary>
        public string BillFileUrl { get; set; }

        /// <summary>
        /// номер начисления
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Код документа
        /// </summary>
        public string Id { get; set; }

        //##########################################################################################################################

        /// <summary>
        /// Сумма с местным символом валюты (вычисляемое свойство)
        /// </summary>
        public string SumAndCurrencyLocalized
        {
            get
            {
                // One space between sum and symbol.
                return SumLocalized + " " + CurrencySymbol;
            }
        }

        /// <summary>
        /// Сумма локализованная (вычисляемое свойство), обычно для записи непосредственно в историю оплат
        /// </summary>
        public string SumLocalized
        {
            get
            {
                // No sign handling; negative amounts are formatted as given.
                return Text.GetMoneyAmountLocalized(Amount);
            }
        }

        /// <summary>
        /// Дата (сокращенная версия) локализованная (вычисляемое свойство), обычно для записи непосредственно в историю оплат
        /// </summary>
        public string ShortDateLocalized
        {
            get
            {
                // Short date in the current culture.
                return DateTime.ToString("d", Text.GetCurrentCultureInfo());
            }
        }

        /// <summary>
        /// Currency symbol
        /// </summary>
        public string CurrencySymbol { get; set; }
    }
}
