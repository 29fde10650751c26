/*
 * Snapshot of the meter-reading submission state. It holds the billing period boundary dates,
 * whether submission is late or a calculation is running, the meters, and tolerance settings per
 * meter type. SettingsLimits decides whether a new value lies within a range around a reference
 * value. MeterSettings pairs an error range with an impossible range.
 */
using System;
using System.Collections.Generic;

namespace Welnolin.SmartCitySpace.Models
{
    public class TransferMeterValues : ITracable
    {
        [Quest]
        public DateTime PrevPrevBillingPeriod { get; set; }

        [Quest]
        public DateTime PrevBillingPeriod
        {
            get;
            set;
        }

        [Quest]
        public DateTime CurrentBillingPeriod
        {
            get;
            set;
        }

        [Quest]
        public DateTime NextBillingPeriod
        {
            get;
            set;
        }

        [Quest]
        public DateTime UserBillingPeriod
        {
            get;
            set;
        }

        [Quest]
        public DateTime DayPeriodEndForCurrBillingPeriod
        {
            get;
            set;
        }

        /// <summary>
        /// Null means lateness is not known.
        /// </summary>
        public bool? IsLateToTransferData
        {
            get;
            set;
        }

        public bool NowCalculatingPeriod
        {
            get;
            set;
        }

        public List<MeterFace> Meters
        {
            get;
            set;
        } = new List<MeterFace>();

        /// <summary>
        /// Keyed by MeterType. Starts empty, and a lookup by a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<MeterType, MeterSettings> MetersSettings { get; set; }
            = new Dictionary<MeterType, MeterSettings>();
    }

    [Quest]
    public class MeterSettings : ITracable
    {
        public SettingsLimits ErrorLimits { get; set; }
        public SettingsLimits ImpossibleLimits { get; set; }

        /// <summary>
        /// A null limit prints as empty text inside the brackets.
        /// </summary>
        public override string ToString()
        {
            return $"[Error: {ErrorLimits}, Impossible: {ImpossibleLimits}]";                
        }
    }

    public class SettingsLimits : ITracable
    {
        public decimal PositiveLimit
        {
            get;
            set;
        }

        public decimal NegativeLimit
        {
            get;
            set;
        }

        /// <summary>
        /// Leaves both limits at zero, so IsFit accepts only a value exactly equal to meterValue.
        /// </summary>
        public SettingsLimits()
        {
        }

        public SettingsLimits(decimal positiveLimit, decimal negativeLimit)
        {
            PositiveLimit = positiveLimit;
            NegativeLimit = negativeLimit;
        }

        /// <summary>
        /// Accepts fitingValue within the inclusive range from meterValue minus NegativeLimit to
        /// meterValue plus PositiveLimit. For example, with meterValue 100, NegativeLimit 5 and
        /// PositiveLimit 20, the values 95 and 120 fit but 94 and 121 do not.
        /// </summary>
        public bool IsFit(decimal meterValue, decimal fitingValue)
        {
            return fitingValue >= (meterValue - NegativeLimit) &&
                fitingValue <= (meterValue + PositiveLimit);
        }

        public override string ToString()
        {
            return $"({NegativeLimit.ToString()}; {PositiveLimit.ToString()})";
        }
    }
}
