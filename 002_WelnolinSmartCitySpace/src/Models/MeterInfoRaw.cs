using System;

namespace Welnolin.SmartCitySpace.Models
{
    /// <summary>
    /// Прибор учета (конвертированные данные)
    /// </summary>
    public class MeterInfoRaw
    {
        /// <summary>
        /// MonthOfCollection
        /// </summary>
        public DateTime? MonthOfCollection { get; set; }

        /// <summary>
        /// Начало эксплуатации
        /// </summary>
        public DateTime? ExploitationStartDate { get; set; }

        /// <summary>
        /// Дата следующей поверки (если пусто - никогда не поверялся)
        /// </summary>
        public DateTime? NextMaintenanceDate { get; set; }

        /// <summary>
        /// ValueUnitArgument
        /// </summary>
        public string ValueUnitArgument { get; set; }

        /// <summary>
        /// Тип расчета
        /// Значение может быть:
        /// "Расчет по показаниям" - по приборам учета
        /// "Расчет по нормативу" - по нормативу домостроения
        /// "Расчет по среднему" - по среднему потреблению
        /// </summary>
        public string BillingType { get; set; }

        /// <summary>
        /// Количество оставшихся дней до следующей поверки
        /// </summary>
        public int DaysTillNextMaintenance { get; set; } = int.MaxValue;

        /// <summary>
        /// Источник данных по потреблению
        /// Значение может быть:
        /// "PushIn" - данные потребления получены из электронного потока
        /// "PUSHIN" - данные потребления получены из электронного потока(на старом контуре сервер приватной зоны)
        /// "MeterReadingAPI" - данные потребления получены при помощи API операции “Передача показаний приборов учета”
        /// "LKK" - данные потребления введены пользователем в личном кабинете
        /// "Operator" - данные потребления введены оператором
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Расход 
        /// </summary>
        public string Consumption { get; set; }
    }
}
