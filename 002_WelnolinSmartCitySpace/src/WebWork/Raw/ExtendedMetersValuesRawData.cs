/*
 * Json.NET model of a meter-readings response. ExtendedMetersValuesRawData is the root. It holds a
 * MeterValueList of MeterValueItem entries and a MeterValueLimitSetting, and the limit setting
 * branches down through Settings and Meterlimits to Limits. Each MeterValueItem carries up to
 * three value slots, matching consumption values and units, and two UkRaw records, Uk and PrevUk,
 * with the same three slots. Billing-period dates are read through SmartDateTimeJsonConverter
 * rather than Json.NET's default date handling.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class ExtendedMetersValuesRawData : ITracable
    {
        [Done]
        [JsonProperty("meterValueList")]
        public MeterValueList MeterValueList { get; set; }
        [Done]
        [JsonProperty("meterValueLimitSetting")]
        public MeterValueLimitSetting MeterValueLimitSetting { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so when the key is absent from the JSON this stays at
        /// default(DateTime) instead of null.
        /// </summary>
        [Done]
        [JsonConverter(typeof(SmartDateTimeJsonConverter))]
        [JsonProperty("prevPrevBillingPeriod")]
        public DateTime PrevPrevBillingPeriod { get; set; }
        [Done]
        [JsonConverter(typeof(SmartDateTimeJsonConverter))]
        [JsonProperty("prevBillingPeriod")]
        public DateTime PrevBillingPeriod { get; set; }
        [Done]
        [JsonConverter(typeof(SmartDateTimeJsonConverter))]
        [JsonProperty("currentBillingPeriod")]
        public DateTime CurrentBillingPeriod { get; set; }
        [Done]
        [JsonConverter(typeof(SmartDateTimeJsonConverter))]
        [JsonProperty("nextBillingPeriod")]
        public DateTime NextBillingPeriod { get; set; }
        [Done]
        [JsonConverter(typeof(SmartDateTimeJsonConverter))]
        [JsonProperty("userBillingPeriod")]
        public DateTime UserBillingPeriod { get; set; }
        [Done]
        [JsonConverter(typeof(SmartDateTimeJsonConverter))]
        [JsonProperty("dayPeriodEndForCurrBillingPeriod")]
        public DateTime DayPeriodEndForCurrBillingPeriod { get; set; }
        [Done]
        
        [JsonProperty("nowCalculatingPeriod")]
        public bool NowCalculatingPeriod { get; set; }
        /// <summary>
        /// Nullable, unlike NowCalculatingPeriod, so a missing or null "late" key stays
        /// distinguishable from false.
        /// </summary>
        [Done]
        
        [JsonProperty("late")]
        public bool? Late { get; set; }
    }

    /// <summary>
    /// Uses the same three nullable value slots, source and billing fields for both
    /// MeterValueItem.Uk and MeterValueItem.PrevUk.
    /// </summary>
    public class UkRaw : ITracable
    {
        [Done]
        [JsonProperty("value1")]
        public decimal? Value1 { get; set; }
        [Done]
        [JsonProperty("value2")]
        public decimal? Value2 { get; set; }
        [Done]
        [JsonProperty("value3")]
        public decimal? Value3 { get; set; }
        [Done]
        [JsonProperty("source")]
        public string Source { get; set; }
        [Done]
        [JsonProperty("billingType")]
        public string BillingType { get; set; }
        /// <summary>
        /// Nullable, so an absent billing period reads as null instead of the DateTime default.
        /// </summary>
        [Done]
        [JsonConverter(typeof(SmartDateTimeJsonConverter))]
        [JsonProperty("billingPeriod")]
        public DateTime? BillingPeriod { get; set; }
    }

    /// <summary>
    /// Both lengths are bytes, so the JSON numbers must fit 0 to 255. A larger or negative number
    /// fails to convert and makes deserialization throw.
    /// </summary>
    public class InputLength : ITracable
    {
        [Done]
        [JsonProperty("integerPartLen")]
        public byte IntegerPartLen { get; set; }
        [Done]
        [JsonProperty("fractionalPartLen")]
        public byte FractionalPartLen { get; set; }   
        [Done]
        [JsonProperty("meterResourceType")]
        public string MeterResourceType { get; set; } 
    }

    /// <summary>
    /// Adds nothing to List&lt;MeterValueItem&gt;, so Json.NET fills it straight from the
    /// "meterValueList" JSON array.
    /// </summary>
    public class MeterValueList : List<MeterValueItem>
    {

    }

    /// <summary>
    /// Value1 to Value3 pair by index with ConsumptionValue1 to 3 and ConsumptionValueMeteringUnit1
    /// to 3. Every numeric field is nullable, so any slot can be absent.
    /// </summary>
    public class MeterValueItem : ITracable
    {
        [Done]
        [JsonProperty("uk")]
        public UkRaw Uk { get; set; }
        [Done]
        [JsonProperty("prevUk")]
        public UkRaw PrevUk { get; set; }
        [Done]
        [JsonProperty("meterId")]
        public string MeterId { get; set; }
        [Done]
        [JsonProperty("value1")]
        public decimal? Value1 { get; set; }
        [Done]
        [JsonProperty("value2")]
        public decimal? Value2 { get; set; }
        [Done]
        [JsonProperty("value3")]
        public decimal? Value3 { get; set; }
        /// <summary>
        /// The only property in these classes marked Untracable as well as Done.
        /// </summary>
        [Done]
        [Untracable]
        [JsonProperty("valuesMeteringUnits")]
        public List<string> ValuesMeteringUnits { get; set; }
        [Done]
        [JsonProperty("name")]
        public string Name { get; set; }
        [Done]
        [JsonProperty("number")]
        public string Number { get; set; }
        [Done]
        [JsonProperty("resourceName")]
        public string ResourceName { get; set; }  
        /// <summary>
        /// Both dates on an item are nullable and read through SmartDateTimeJsonConverter, matching
        /// the dates on the root object.
        /// </summary>
        [Done]
        [JsonConverter(typeof(SmartDateTimeJsonConverter))]
        [JsonProperty("userSendDate")]
        public DateTime? UserSendDate { get; set; }  
        [Done]
        [JsonConverter(typeof(SmartDateTimeJsonConverter))]
        [JsonProperty("billingPeriod")]
        public DateTime? BillingPeriod { get; set; } 
        [Done]
        [JsonProperty("resourceType")]
        public string ResourceType { get; set; }  
        [Done]
        [JsonProperty("consumptionValue1")]
        public decimal? ConsumptionValue1 { get; set; }  
        [Done]
        [JsonProperty("consumptionValue2")]
        public decimal? ConsumptionValue2 { get; set; }  
        [Done]
        [JsonProperty("consumptionValue3")]
        public decimal? ConsumptionValue3 { get; set; }  
        [Done]
        [JsonProperty("consumptionValueMeteringUnit1")]
        public string ConsumptionValueMeteringUnit1 { get; set; }  
        [Done]
        [JsonProperty("consumptionValueMeteringUnit2")]
        public string ConsumptionValueMeteringUnit2 { get; set; }  
        [Done]
        [JsonProperty("consumptionValueMeteringUnit3")]
        public string ConsumptionValueMeteringUnit3 { get; set; }  
        [Done]
        [JsonProperty("activeValuesNumber")]
        public int? ActiveValuesNumber { get; set; } 
        [Done]
        [JsonProperty("sendValueRestrictionReason")]
        public string SendValueRestrictionReason { get; set; } 
        [Done]
        [JsonProperty("inputLength")]
        public InputLength InputLength { get; set; } 
        [Done]
        [JsonProperty("sendValuesAccess")]
        public string SendValuesAccess { get; set; } 
        [Done]
        [JsonProperty("dispatchingStatus")]
        public string DispatchingStatus { get; set; }
        [Done]
        [JsonProperty("isLate")]
        public bool? IsLate { get; set; }
        [Done]
        [JsonProperty("viewOrder")]
        public int? ViewOrder { get; set; }
    }

    /// <summary>
    /// One pair of bounds, printed as (negative; positive).
    /// </summary>
    public class Limits : ITracable
    {
        [Done]
        [JsonProperty("positiveLimit")]
        public decimal PositiveLimit { get; set; }
        [Done]
        [JsonProperty("negativeLimit")]
        public decimal NegativeLimit { get; set; }

        /// <summary>
        /// Uses the current culture's decimal format. For example, NegativeLimit -5 and
        /// PositiveLimit 10.5 give "(-5; 10.5)" with a period separator, or "(-5; 10,5)" with a
        /// comma culture.
        /// </summary>
        public override string ToString()
        {
            return "(" + NegativeLimit.ToString() + "; " + PositiveLimit.ToString() + ")";
        }
    }

    /// <summary>
    /// Holds two Limits pairs for one resource. Unlike the classes around it, it does not implement
    /// ITracable.
    /// </summary>
    public class Meterlimits
    {
        [Done]
        [JsonProperty("error")]
        public Limits Error { get; set; }
        [Done]
        [JsonProperty("impossible")]
        public Limits Impossible { get; set; }

        /// <summary>
        /// Nests each Limits string, for example "[Error: (-5; 10), Impossible: (-50; 100)]".
        /// string.Format prints a null Error or Impossible as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Error: {0}, Impossible: {1}]", Error, Impossible);
        }
    }

    /// <summary>
    /// Maps the uppercase resource codes used as JSON keys to readable property names, one
    /// Meterlimits per resource. A resource key not listed here is skipped under Json.NET's default
    /// settings.
    /// </summary>
    public class Settings : ITracable
    {
        [Done]
        [JsonProperty("COLD")]
        public Meterlimits ColdWater { get; set; }
        [Done]
        [JsonProperty("HOT")]
        public Meterlimits HotWater { get; set; }
        [Done]
        [JsonProperty("HEAT")]
        public Meterlimits Heat { get; set; }
        [Done]
        [JsonProperty("GAS")]
        public Meterlimits Gas { get; set; }
        [Done]
        [JsonProperty("ELECTRICITY_DAY")]
        public Meterlimits ElectricityDay { get; set; }
        [Done]
        [JsonProperty("ELECTRICITY_NIGHT")]
        public Meterlimits ElectricityNight { get; set; }
    }

    /// <summary>
    /// Wraps Settings under the "settings" JSON key.
    /// </summary>
    public class MeterValueLimitSetting : ITracable
    {
        [Done]
        [JsonProperty("settings")]
        public Settings Settings { get; set; }  
    }
}
