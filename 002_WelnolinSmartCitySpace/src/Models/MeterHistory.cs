using Welnolin.SmartCitySpace.Localization;
using System;

namespace Welnolin.SmartCitySpace.Models
{
    /// <summary>
    /// Объект истории показаний прибора учета
    /// </summary>
    public class MeterHistory
    {
        /// <summary>
        /// значение показаний тарифа Т1
        /// </summary>
        public double Value1 { get; set; }

        /// <summary>
        /// значение показаний тарифа Т2
        /// </summary>
        public double Value2 { get; set; }

        /// <summary>
        /// значение показаний тарифа Т3
        /// </summary>
        public double Value3 { get; set; }

        /// <summary>
        /// расход по тарифу Т1
        /// </summary>
        public double ConsumptionValue1 { get; set; }

        /// <summary>
        /// расход по тарифу Т2
        /// </summary>
        public double ConsumptionValue2 { get; set; }

        /// <summary>
        /// расход по тарифу Т3
        /// </summary>
        public double ConsumptionValue3 { get; set; }

        /// <summary>
        /// Единица измерения для расходы по тарифу Т1
        /// </summary>
        public string ConsumptionValueMeteringUnit1 { get; set; }

        /// <summary>
        /// Единица измерения для расходы по тарифу Т3
        /// </summary>
        public string ConsumptionValueMeteringUnit3 { get; set; }

        /// <summary>
        /// Единица измерения для расходы по тарифу Т2
        /// </summary>
        public string ConsumptionValueMeteringUnit2 { get; set; }

        /// <summary>
        /// новое! список единиц измерения для значений по уникальному тарифу
        /// </summary>
        public string[] ValuesMeteringUnits { get; set; }

        /// <summary>
        /// Дата передачи показаний
        /// </summary>
        public DateTime SendDate { get; set; }

        /// <summary>
        /// Тип расчета
        /// Значение может быть:
        /// "Расчет по показаниям" - по приборам учета
        /// "Расчет по нормативу" - по нормативу домостроения
        /// "Расчет по среднему" - по среднему потреблению
        /// </summary>
        public string BillingType { get; set; }

        /// <summary>
        /// Источник данных по потреблению
        /// Значение может быть:
        /// "PushIn" - данные потребления получены из электронного потока
        /// "PUSHIN" - данные потребления получены из электронного потока(на старом контуре сервер приватной зоны)
        /// "MeterReadingAPI" - данные потребления получены при помощи API операции “Передача показаний приборов учета” (Integration endpoint)
        /// "LKK" - данные потребления введены пользователем в личном кабинете
        /// "Operator" - данные потребления введены оператором
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Количество активных тарифов
        /// </summary>
        public int ActiveValuesNumber { get; set; }

        public string BillingTypeStr 
        {
            get
            {
                // Display text for the billing type comes from Parsers.
                return Parsers.ParseBillingType(BillingType);
            }
        }

        public string MeteringUnit1Str
        {
            get
            {
                // Only the first tariff's unit is converted for display.
                return Parsers.ParseMeteringUnit(ConsumptionValueMeteringUnit1);
            }
        }

        public string SendDateStr
        {
            get
            {
                // Month and year only, e.g. the month name followed by the year in the current
                // culture.
                return SendDate.ToString("MMMM yyyy", Text.GetCurrentCultureInfo());
            }
        }

        /// <summary>
        /// Цвет полосочки с типом расчета
        /// </summary>
        public string ItemColor
        {
            get
            {
                // Matches the Russian billing-type strings exactly; unknown values use the same
                // colour as meter-based billing.
                switch (BillingType)
                {
                    case "Расчет по показаниям":
                        return "#9ace6a";

                    case "Расчет по нормативу":
                        return "#ff6f31";

                    case "Расчет по среднему":
                        return "#ffcf02";

                    default:
                        return "#9ace6a";
                }
            }
        }

        /// <summary>
        /// Второстепенный строковой цвет полосочки с типом расчета
        /// </summary>
        public string SecondaryItemColor
        {
            get
            {
                // The hex colour is parsed, its brightness changed by 0.4, and turned back into
                // hex text.
                return General.GetHexString(General.ChangeColorBrightness(Parsers.ParseColor(ItemColor), 0.4f));
            }
        }
        
        //##########################################################################################################################

        public bool IsMultiTariff
        {
            get
            {
                // Two or more active tariffs count as multi-tariff.
                return ActiveValuesNumber > 1;
            }
        }

        public bool SecondTariffActive
        {
            get
            {
                // True for any count of 2 or more, so it matches IsMultiTariff.
                return ActiveValuesNumber >= 2;
            }
        }

        /// <summary>
        /// text prefix 
        /// </summary>
        public string FirstTariffPrefix
        {
            get
            {
                // A single tariff shows no prefix; any other count, including 0, shows "Т1".
                if (ActiveValuesNumber == 1)
                    return "";
                
                return "Т1";
            }
        }

        /// <summary>
        /// text prefix 
        /// </summary>
        public string SecondTariffPrefix
        {
            get
            {
                // Always "Т2"; whether it is shown is decided by SecondTariffActive.
                return "Т2";
            }
        }
    }
}
