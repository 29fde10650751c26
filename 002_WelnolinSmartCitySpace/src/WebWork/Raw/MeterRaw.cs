using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    /// <summary>
    /// One metering device as the server sends it. Date fields go through
    /// SmartDateTimeJsonConverter and stay null when absent.
    /// </summary>
    public class MeterRaw
    {
        /// <summary>
        /// Тип прибора: ХВС, ГВС, ЭЛ
        /// </summary>
        [JsonProperty("meterType")]
        public string MeterType { get; set; }
        /// <summary>
        /// Модель
        /// </summary>
        [JsonProperty("meterModelName")]
        public string MeterModelName { get; set; }
        /// <summary>
        /// Заводской номер
        /// </summary>
        [JsonProperty("meterNumber")]
        public string MeterNumber { get; set; }
        /// <summary>
        /// Отображаемый статус: Открыт, Забракован, Закрыт
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }
        /// <summary>
        /// Рабочий False-забракован
        /// </summary>

        [Quest]
        [JsonProperty("isWorking")]
        public bool? IsWorking { get; set; }
        /// <summary>
        /// Список подседних (<activeValuesNumber>) значений 
        /// </summary>
        [JsonProperty("lastValues")]
        public List<string> LastValues { get; set; }
        /// <summary>
        /// Дата ввода в ээксплуатацию
        /// </summary>
        [JsonProperty("exploitationStartDate"), JsonConverter(typeof(SmartDateTimeJsonConverter))]
        public Nullable<DateTime> ExploitationStartDate { get; set; }
        /// <summary>
        /// Дата следующей поверки
        /// </summary>
        [JsonProperty("nextMaintenanceDate"), JsonConverter(typeof(SmartDateTimeJsonConverter))]
        public Nullable<DateTime> NextMaintenanceDate { get; set; }
        /// <summary>
        /// The reading-collection month.
        /// </summary>
        [JsonProperty("monthOfCollection"), JsonConverter(typeof(SmartDateTimeJsonConverter))]
        public Nullable<DateTime> MonthOfCollection { get; set; }
        /// <summary>
        /// Курс
        /// </summary>
        [JsonProperty("electricityRate")]
        public string ElectricityRate { get; set; }
        /// <summary>
        /// Позиция(Идентификатор в ПУ)
        /// </summary>
        [JsonProperty("verCommonId")]
        public string VerCommonId { get; set; }
        /// <summary>
        /// Значения потребления
        /// </summary>
        [JsonProperty("consumptionValue")]
        public Nullable<double> ConsumptionValue { get; set; }
        /// <summary>
        /// Единица измерения ConsumptionValue
        /// </summary>
        [JsonProperty("consumptionValueMeteringUnit")]
        public string ConsumptionValueMeteringUnit { get; set; }
        /// <summary>
        /// Курс для умножения потребления
        /// </summary>
        [Quest]
        [JsonProperty("multiplicator")]
        public Nullable<double> Multiplicator { get; set; }
        /// <summary>
        /// кол-вол показаний (на ведение)
        /// </summary>
        [JsonProperty("activeValuesNumber")]
        public int ActiveValuesNumber { get; set; }
        /// <summary>
        /// Идентификатор группы ПУ
        /// </summary>
        [JsonProperty("billingType")]
        public string BillingType { get; set; }
        /// <summary>
        /// Способ учета
        /// </summary>
        [Quest]
        [JsonProperty("source")]
        public string Source { get; set; }
        /// <summary>
        /// Коэф, которым отсортировываются
        /// </summary>
        [JsonProperty("viewOrder")]
        public int ViewOrder { get; set; }
        /// <summary>
        /// Единицы измерения
        /// </summary>
        [JsonProperty("valuesMeteringUnits")]
        public List<string> ValuesMeteringUnits { get; set; }
    }

}
