using Welnolin.SmartCitySpace.Localization;
using System.Collections.ObjectModel;

namespace Welnolin.SmartCitySpace.Models
{
    /// <summary>
    /// Лицевой счет
    /// </summary>
    public class Account : IAccount, IId, ICurrency
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public Account()
        {
            // Collections start empty, never null, so bindings can enumerate them before any
            // history is loaded.
            BillHistories       = new ObservableCollection<BillHistory>();
            PaymentHistories    = new ObservableCollection<PaymentHistory>();
            // The currency symbol is fixed at construction in the language current then; a later
            // language change does not update it.
            CurrencySymbol      = Text.Get(TT.RUBLE, Localization.Lan.CURRENT);
        }

        /// <summary>
        /// Номер лицевого счета
        /// </summary>
        public string AccountNumber { get; set; }

        /// <summary>
        /// Сумма
        /// </summary>
        public double Amount { get; set; }

        /// <summary>
        /// Заголовок лицевого счета
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// URL с изображением QR-кода по лицевому счету
        /// </summary>
        public string QRCodeUrl { get; set; }

        /// <summary>
        /// Код
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// история начислений
        /// </summary>
        public ObservableCollection<BillHistory> BillHistories { get; set; }

        /// <summary>
        /// история оплат
        /// </summary>
        public ObservableCollection<PaymentHistory> PaymentHistories { get; set; }

        /// <summary>
        /// строка состояния расчетов
        /// штраф, задолженность, переплата и пустая строка
        /// </summary>
        public string SumText
        {
            get
            {
                // A negative Amount is a sum to pay: the prefix goes before the unsigned value,
                // e.g. -150 shows the prefix and then "150" with the symbol.
                if (Amount < 0) return Text.Get(TT.AMOUNT_TO_PAY_PREFIX, Localization.Lan.CURRENT) + " " + SumAndCurrencyLocalized;
                // Zero shows only "0" with the symbol and no prefix.
                if (Amount == 0) return SumAndCurrencyLocalized;
                // A positive Amount is an overpayment, shown with a leading "+".
                return Text.Get(TT.OVERPAYMENT, Localization.Lan.CURRENT) + " " + SumAndCurrencyLocalized;
            }
        }

        /// <summary>
        /// Сумма с местным символом валюты (вычисляемое свойство)
        /// </summary>
        public string SumAndCurrencyLocalized
        {
            get
            {
                // Always joins sum and symbol with one space, even when the symbol is empty.
                return SumLocalized + " " + CurrencySymbol;
            }
        }

        /// <summary>
        /// Сумма с знаком, локализованная (вычисляемое свойство)
        /// </summary>
        public string SumLocalized
        {
            get
            {
                // The sign is dropped for debts because SumText adds a text prefix instead.
                if (Amount < 0)
                    return Text.GetMoneyAmountLocalized(-Amount);
                // Exact zero comparison on a double; tiny non-zero values such as 0.001 fall into
                // the signed branches.
                if (Amount == 0)
                    return "0";

                // Positive sums get an explicit "+", e.g. 200 becomes "+200" in local format.
                return "+" + Text.GetMoneyAmountLocalized(Amount);
            }
        }

        /// <summary>
        /// Текст номера лицевого счета
        /// </summary>
        public string AccountText
        {
            get
            {
                // Fixed Russian prefix not taken from localisation; a null AccountNumber yields
                // the prefix with a trailing space.
                return "ЛС " + AccountNumber;
            }
        }

        /// <summary>
        /// Currency symbol
        /// </summary>
        public string CurrencySymbol { get; set; }
    }
}
