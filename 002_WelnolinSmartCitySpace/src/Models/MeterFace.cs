/*
 * Models one utility meter for the meter-reading screens. MeterFace maps its ResourceType to an
 * icon file and a localized title. It also holds metadata for the current and previous billing
 * periods and exposes its readings through an ordered list of MeterScale entries. Each MeterScale
 * carries the previous, existing and entered values and optional MeterSettings with tolerance
 * limits. The meter's send-permission and status fields are plain data for the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Models
{
    /// <summary>
    /// Both IconSource and Title are derived from ResourceType. ResourceTypeString is stored
    /// separately and is not read by anything here.
    /// </summary>
    public class MeterFace : ITracable
    {
        public string Model { get; set; }

        public string SerialNumber { get; set; }

        public string MeterId { get; set; }

        public string Description { get; set; }

        public string ResourceName { get; set; }

        public string ResourceTypeString { get; set; }
        public ResourceType ResourceType { get; set; }

        /// <summary>
        /// Builds a new FileImageSource on every read.
        /// </summary>
        public ImageSource IconSource => GetIconSourceByResourceType(ResourceType);

        public string Title => GetTitleByResourceType(ResourceType);

        /// <summary>
        /// Electricity, Gas and any other unlisted value all get meterflash.png. Only Heat,
        /// ColdWater and HotWater have their own icons.
        /// </summary>
        public static ImageSource GetIconSourceByResourceType(ResourceType res)
        {
            switch (res)
            {
                case ResourceType.Electricity:
                    return new FileImageSource { File = "meterflash.png" };
                case ResourceType.Heat:
                    return new FileImageSource { File = "meterheat.png" };
                case ResourceType.ColdWater:
                    return new FileImageSource { File = "meterwatercold.png" };
                case ResourceType.HotWater:
                    return new FileImageSource { File = "meterwaterhot.png" };
                default:
                    return new FileImageSource { File = "meterflash.png" };
            }
        }
        /// <summary>
        /// Unlike the icon, Gas has its own localized title here.
        /// </summary>
        public static string GetTitleByResourceType(ResourceType res)
        {
            switch (res)
            {
                case ResourceType.Electricity:
                    return Localization.Text.Get(Localization.TT.METER_TYPE_ELECTRICITY);
                case ResourceType.Heat:
                    return Localization.Text.Get(Localization.TT.METER_TYPE_HEAT);
                case ResourceType.ColdWater:
                    return Localization.Text.Get(Localization.TT.METER_TYPE_COLD_WATER);
                case ResourceType.HotWater:
                    return Localization.Text.Get(Localization.TT.METER_TYPE_HOT_WATER);
                case ResourceType.Gas:
                    return Localization.Text.Get(Localization.TT.METER_TYPE_GAS);
                default:
                    // Unlisted values show the enum's ToString text. For example, a cast value
                    // with no named member, such as 42, shows "42".
                    return res.ToString() ?? "";
            }
        }

        public ValueSourceMeta CurrentPeriodMeta
        {
            get;
            set;
        }

        public ValueSourceMeta PrevPeriodMeta
        {
            get;
            set;
        }

        public int ViewOrder
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as an empty list. A setter may still assign null, and Scale1 to Scale3 handle
        /// that.
        /// </summary>
        public List<MeterScale> Scales
        {
            get;
            set;
        } = new List<MeterScale>();

        /// <summary>
        /// Scale1 to Scale3 expose list entries 0, 1 and 2 by position for binding. Each returns
        /// null when the list is null or too short, so a meter with two scales gets null for
        /// Scale3.
        /// </summary>
        public MeterScale Scale1
        {
            get
            {
                if (Scales == null || Scales.Count == 0)
                {
                    return null;
                }

                var firstScale = Scales[0];
                if (firstScale == null)
                {
                    firstScale = null;
                }

                return firstScale;
            }
        }

        public MeterScale Scale2
        {
            get
            {
                if (Scales == null || Scales.Count <= 1)
                {
                    return null;
                }

                return Scales[1];
            }
        }

        public MeterScale Scale3
        {
            get
            {
                if (Scales == null || Scales.Count <= 2)
                {
                    return null;
                }

                return Scales[2];
            }
        }

        public bool IsDataWasSentLate { get; set; }

        [Quest]
        public string SendValuesAccessStr
        {
            get;
            set;
        }

        [Quest]
        public SendValueAccess SendValuesAccess
        {
            get;
            set;
        }

        [Quest]
        public string SendValueRestrictionReason
        {
            get;
            set;
        }

        [Quest]
        public string DispatchingStatus
        {
            get;
            set;
        }

        /// <summary>
        /// Null means no user send date is known.
        /// </summary>
        [Quest]
        public DateTime? UserSendDate
        {
            get;
            set;
        }

        [Quest]
        public DateTime? BillingPeriod
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Describes where a period's values came from and how they were billed. BillingPeriod is null
    /// when it is not known.
    /// </summary>
    public class ValueSourceMeta : ITracable
    {
        public string Source { get; set; }

        public string BillingType { get; set; }

        public DateTime? BillingPeriod { get; set; }
    }

    /// <summary>
    /// One scale of a meter, holding readings for two earlier periods, the value in force now, the
    /// value being entered, and the consumption between them.
    /// </summary>
    public class MeterScale : ITracable
    {
        public int IntegerDigitNum { get; set; }

        public int FractionalDigitNum { get; set; }

        /// <summary>
        /// Значение расхода, ранее переданное пользователем в
        /// позапрошлом месяце.
        /// </summary>
        public decimal? PreLastPeriodValue { get; set; }

        /// <summary>
        /// Значение расхода, ранее переданное пользователем в
        /// предыдущем месяце.
        /// </summary>
        public decimal? LastPeriodValue { get; set; }

        /// <summary>
        /// Номер месяца предыдущей даты подачи значения счётчика.
        /// </summary>
        public int MonthOfLastPeriod { get; set; }

        /// <summary>
        /// Номер месяца позапрошлой даты подачи значения счётчика.
        /// </summary>
        public int MonthOfPreLastPeriod { get; set; }

        /// <summary>
        /// Потребление услуги за расчётный период. Вычислено исходя из 
        /// значения счётчика, внесённого потребителем в предыдущий
        /// период и текущего значения потребителя.
        /// </summary>
        public decimal ConsumptionValue { get; set; }

        /// <summary>
        /// Единица, в которой передаётся значение расхода этого ресурса.
        /// </summary>
        public string ConsumptionValueMeteringUnit { get; set; }

        /// <summary>
        /// Действующее, учитываемое сейчас, значение счётчика.
        /// </summary>
        public decimal ExistingValue { get; set; }

        /// <summary>
        /// Вносимое потребителем значение счётчика.
        /// </summary>
        public decimal EnteringValue { get; set; }

        /// <summary>
        /// Each scale has its own resource type, separate from the owning MeterFace's.
        /// </summary>
        public string ResourceTypeString { get; set; }
        public ResourceType ResourceType { get; set; }

        /// <summary>
        /// Holds the error and impossible ranges, which are checked through SettingsLimits.IsFit.
        /// May be null.
        /// </summary>
        public MeterSettings Settings { get; set; }

        public string MeterPlan { get; set; }

        /// <summary>
        /// Set on its own and not derived from MeterPlan.
        /// </summary>
        public bool IsPlanSpecified
        {
            get;
            set;
        }
    }
}
