/*
 * Loads the meters of a realty object and converts each raw server record into a display-ready
 * MeterInfo. GetMetersByRealty returns null when no account is signed in and uses the bundled
 * EXAMPLE_2 JSON in demo mode. Otherwise it sends an authenticated GET through the shared static
 * HttpClient. Both paths run every MeterRaw through MeterDataAdapter.GetByRawData and sort the
 * result by ViewOrder. The adapter trims and localizes text, works out days until maintenance and
 * the warning state, and formats dates, billing type and collection month. It also builds the
 * ordered list of scales with plan names.
 */
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.WebWork
{
    public static class MetersWebWork
    {
        /// <summary>
        /// Turns one MeterRaw into a MeterInfo; the raw copies kept in meter.Raw feed the formatted
        /// display fields set next to them.
        /// </summary>
        public static class MeterDataAdapter
        {
            public static MeterInfo GetByRawData(MeterRaw raw)
            {
                // Model and serial number are Latinized only when the UI locale is English. The
                // warning flag starts off and is switched on by the checks below. StatusStr falls
                // back to empty when status is missing.
                var meter = new MeterInfo()
                {
                    Id = raw.VerCommonId?.Trim(),
                    Model = Text.Locale == Lan.EN ? Latinizer.Simple(raw.MeterModelName?.Trim()) : raw.MeterModelName?.Trim(),
                    SerialCode = Text.Locale == Lan.EN ? Latinizer.Simple(raw.MeterNumber?.Trim()) : raw.MeterNumber?.Trim(),
                    ViewOrder = raw.ViewOrder,
                    ActiveValuesNumber = raw.ActiveValuesNumber,
                    IsWarningOrErrorEnabled = false,
                    StatusStr = raw.Status?.Trim() ?? ""
                };
                meter.ResourceType = ParseMeterType(raw.MeterType?.Trim());
                if (raw.NextMaintenanceDate.HasValue)
                {
                    var maintenance = raw.NextMaintenanceDate.Value;
                    // Whole days, rounded down, from the difference in UTC: a date 2.5 days ahead
                    // gives floor(216000 / 86400) = 2, and one 12 hours past gives floor(-0.5) =
                    // -1.
                    var days = (int)Math.Floor((maintenance.ToUniversalTime() - DateTime.UtcNow).TotalSeconds / SECONDS_PER_DAY);
                    meter.Raw.DaysTillNextMaintenance = days;
                }
                // Less than one day left, including overdue, gives the maintenance-required text.
                // Otherwise, any count up to the DataPolicy threshold gives the formatted
                // days-left text.
                if (meter.Raw.DaysTillNextMaintenance < 1)
                {
                    meter.IsWarningOrErrorEnabled = true;
                    meter.WarningMessage = TT.MAINTENANCE_REQUIRED.T();
                }
                else if (meter.Raw.DaysTillNextMaintenance <= DataPolicy.Meters_MinimumDaysUntillNextMaintenanceForWarning)
                {
                    meter.IsWarningOrErrorEnabled = true;
                    meter.WarningMessage = TT.DAYS_TILL_NEXT_MAINTENANCE_FORMAT.F(meter.Raw.DaysTillNextMaintenance);
                }
                // Checked last, so a non-working meter's message replaces any maintenance warning
                // set above.
                if (!meter.IsWorking)
                {
                    meter.IsWarningOrErrorEnabled = true;
                    meter.WarningMessage = TT.METER_IS_NOT_WORKING.T();
                }
                meter.Raw.NextMaintenanceDate = raw.NextMaintenanceDate;
                // Display dates are formatted for the current language and stay null when the raw
                // date is absent.
                meter.NextMaintenanceDate = meter.Raw.NextMaintenanceDate != null ? Text.GetDateYYYYMMDD(meter.Raw.NextMaintenanceDate.Value, Lan.CURRENT) : null;
                meter.Raw.ExploitationStartDate = raw.ExploitationStartDate;
                meter.ExploitationStartDate = meter.Raw.ExploitationStartDate != null ? Text.GetDateYYYYMMDD(meter.Raw.ExploitationStartDate.Value, Lan.CURRENT) : null;
                meter.Raw.MonthOfCollection = raw.MonthOfCollection;
                meter.MonthOfCollection = ParseMonthOfCollection(meter.Raw.MonthOfCollection);
                meter.Raw.ValueUnitArgument = raw.ConsumptionValueMeteringUnit?.Trim();
                meter.ValueUnitArgument = ParseMeteringUnit(meter.Raw.ValueUnitArgument);
                // Keeps the raw number and unit side by side as text; a value of 7 with unit u
                // gives "7 u".
                meter.Raw.Consumption = raw.ConsumptionValue.ToString() + " " + raw.ConsumptionValueMeteringUnit?.Trim();
                meter.Raw.Source = raw.Source?.Trim();
                meter.IconSource = MeterFace.GetIconSourceByResourceType(meter.ResourceType);
                // For an unrecognised type, the server's own trimmed type text becomes the title;
                // known types, or Other with empty text, use the title from MeterFace.
                meter.Title = meter.ResourceType == ResourceType.Other && !string.IsNullOrEmpty(raw.MeterType) ? raw.MeterType.Trim() : MeterFace.GetTitleByResourceType(meter.ResourceType);
                meter.Raw.BillingType = raw.BillingType?.Trim();
                meter.BillingType = ParseBillingType(meter.Raw.BillingType);
                // Non-blank billing text is wrapped in parentheses, so "X" becomes "(X)"; blank
                // text is left as the parser returned it.
                if (!string.IsNullOrWhiteSpace(meter.BillingType))
                {
                    meter.BillingType = string.Format("({0})", meter.BillingType);
                }
                // i counts every position in LastValues, including skipped blanks, so each scale's
                // Order records its original slot.
                var i = 0;
                foreach (var rawVal in raw.LastValues)
                {
                    // Blank or null readings produce no scale; lastValues [1559.14, 1715.59, null]
                    // gives two scales with Order 0 and 1.
                    if (!string.IsNullOrWhiteSpace(rawVal))
                    {
                        var scale = new MeterScaleInfo() { Amount = rawVal };
                        try
                        {
                            // Reads the unit at the same index. If ValuesMeteringUnits is null or
                            // shorter than LastValues, the exception is caught and the meter's
                            // overall consumption unit is used instead.
                            scale.ValueUnitArgument = ParseMeteringUnit(raw.ValuesMeteringUnits[i]?.Trim());
                        }
                        catch
                        {
                            scale.ValueUnitArgument = meter.ValueUnitArgument;
                        }

                        scale.Order = i;
                        meter.Scales.Add(scale);
                    }
                    i++;
                }
                // Orders are unique and already increasing, so the sort guarantees list order
                // matches Order before plan names are given by position.
                meter.Scales.Sort((item1, item2) => item1.Order.CompareTo(item2.Order));
                // Plan names follow position in Scales, not Order. An electricity meter with
                // exactly two scales gets day and night names. Any other meter gets T1, T2, T3,
                // then the general short label with a 1-based number, so a fifth scale gets the
                // label followed by 5. If the first reading was blank, the scale with Order 1
                // comes first and is named T1.
                if (meter.ResourceType == ResourceType.Electricity && meter.Scales.Count == 2)
                {
                    meter.Scales[0].PlanName = Text.Get(TT.METER_PLAN_ELECTRICITY_DAY, Lan.CURRENT);
                    meter.Scales[1].PlanName = Text.Get(TT.METER_PLAN_ELECTRICITY_NIGHT, Lan.CURRENT);
                }
                else
                {
                    if (meter.Scales.Count > 0)
                    {
                        meter.Scales[0].PlanName = Text.Get(TT.METER_PLAN_T1, Lan.CURRENT);
                    }
                    if (meter.Scales.Count > 1)
                    {
                        meter.Scales[1].PlanName = Text.Get(TT.METER_PLAN_T2, Lan.CURRENT);
                    }
                    if (meter.Scales.Count > 2)
                    {
                        meter.Scales[2].PlanName = Text.Get(TT.METER_PLAN_T3, Lan.CURRENT);
                    }
                    if (meter.Scales.Count > 3)
                    {
                        for (int a = 3; a < meter.Scales.Count; a++)
                            meter.Scales[a].PlanName = Text.Get(TT.METER_PLAN_GENERAL_SHORT, Lan.CURRENT) + (a + 1);
                    }
                }
                return meter;
            }

            /// <summary>
            /// Exact match on the trimmed server text for five resource kinds; null, or any other
            /// text including a different case or spelling, maps to Other.
            /// </summary>
            static ResourceType ParseMeterType(string meterTypeStr)
            {
                switch (meterTypeStr)
                {
                    case "Электроэнергия":
                        return ResourceType.Electricity;
                    case "Тепло":
                        return ResourceType.Heat;
                    case "Холодная вода":
                        return ResourceType.ColdWater;
                    case "Горячая вода":
                        return ResourceType.HotWater;
                    case "Газ":
                        return ResourceType.Gas;
                    default:
                        return ResourceType.Other;
                }
            }

            /// <summary>
            /// Billing and unit parsing both go through the shared Parsers class, so those rules
            /// live in one place.
            /// </summary>
            static string ParseBillingType(string billingTypeStr)
            {
                return Parsers.ParseBillingType(billingTypeStr);
            }

            static string ParseMeteringUnit(string meteringUnitStr)
            {
                return Parsers.ParseMeteringUnit(meteringUnitStr);
            }


            /// <summary>
            /// Expects "MM-YYYY": the month comes from the first two characters and the year from
            /// characters 3 to 6. For "04-" plus a four-digit year, the result is the
            /// METER_READING_MONTH template filled with the name of month 4. The year is appended
            /// only when it differs from the current year. Missing input gives an empty string.
            /// </summary>
            public static string ParseMonthOfCollection(string MonthOfCollection)
            {
                if (string.IsNullOrEmpty(MonthOfCollection))
                {
                    return string.Empty;
                }
                var month = Convert.ToInt32(MonthOfCollection.Substring(0, 2).Trim());
                // The month is checked before the year is read, so a month outside 1 to 12 returns
                // empty at once.
                if (month > 12 || month < 1)
                {
                    return string.Empty;
                }
                int year = 0;
                // A string shorter than seven characters, or a non-numeric year, raises here and
                // yields an empty string.
                try
                {
                    year = Convert.ToInt32(MonthOfCollection.Substring(3, 4).Trim());
                }
                catch
                {
                    return string.Empty;
                }
                string q = string.Format(Text.Get(TT.METER_READING_MONTH, Lan.CURRENT), Text.GetMonthByNum(month, Lan.CURRENT, false));
                if (DateTime.Now.Year != year) q += " " + year;
                return q;
            }

            /// <summary>
            /// Builds the same text as the string overload from a DateTime, but returns null rather
            /// than empty when there is no value.
            /// </summary>
            public static string ParseMonthOfCollection(DateTime? MonthOfCollection)
            {
                if (MonthOfCollection == null)
                {
                    return null;
                }
                var month = MonthOfCollection.Value.Month;
                var year = MonthOfCollection.Value.Year;
                string q = string.Format(Text.Get(TT.METER_READING_MONTH, Lan.CURRENT), Text.GetMonthByNum(month, Lan.CURRENT, false));
                if (DateTime.Now.Year != year) q += " " + year;
                return q;
            }


        }

        /// <summary>
        /// Sample server responses, each a JSON array of four meter records. The mock methods and
        /// demo mode parse them through the same MeterRaw model as live data.
        /// </summary>
        public const string EXAMPLE_1 = "[{\"meterType\":\"Электроэнергия\",\"meterModelName\":\"\",\"meterNumber\":\"171070000084744\",\"status\":\"Работает\",\"isWorking\":true,\"lastValues\":[1559.14,1715.59,null],\"exploitationStartDate\":\"2018-04-26\",\"nextMaintenanceDate\":\"2034-04-12\",\"monthOfCollection\":\"04-2019\",\"electricityRate\":\"???\",\"consumptionValue\":624.3969999999999,\"consumptionValueMeteringUnit\":\"кВт*ч\",\"multiplicator\":0.0,\"activeValuesNumber\":2,\"billingType\":\"Расчет по показаниям\",\"source\":\"Система\",\"viewOrder\":4,\"valuesMeteringUnits\":[\"кВт*ч\",\"кВт*ч\",\"кВт*ч\"]},{\"meterType\":\"Тепло\",\"meterModelName\":\"ТЭКОН-19Б\",\"meterNumber\":\"8756\",\"status\":\"Работает\",\"isWorking\":true,\"lastValues\":[5.2,null,null],\"exploitationStartDate\":\"2014-09-16\",\"nextMaintenanceDate\":\"2018-03-05\",\"monthOfCollection\":\"04-2019\",\"electricityRate\":\"???\",\"consumptionValue\":0.352,\"consumptionValueMeteringUnit\":\"Гкал\",\"multiplicator\":0.0,\"activeValuesNumber\":1,\"billingType\":\"Расчет по среднему\",\"source\":\"\",\"viewOrder\":3,\"valuesMeteringUnits\":[\"Гкал\",\"Гкал\",\"Гкал\"]},{\"meterType\":\"Холодная вода\",\"meterModelName\":\"СХВ-15\",\"meterNumber\":\"10255394\",\"status\":\"Работает\",\"isWorking\":true,\"lastValues\":[412.0,null,null],\"exploitationStartDate\":\"2014-11-01\",\"nextMaintenanceDate\":\"2020-02-03\",\"monthOfCollection\":\"04-2019\",\"electricityRate\":\"???\",\"consumptionValue\":7.0,\"consumptionValueMeteringUnit\":\"Кубометр\",\"multiplicator\":0.0,\"activeValuesNumber\":1,\"billingType\":\"Расчет по показаниям\",\"source\":\"Моб. приложение\",\"viewOrder\":1,\"valuesMeteringUnits\":[\"Кубометр\",\"Кубометр\",\"Кубометр\"]},{\"meterType\":\"Горячая вода\",\"meterModelName\":\"\",\"meterNumber\":\"37771416\",\"status\":\"Работает\",\"isWorking\":true,\"lastValues\":[4.123,null,null],\"exploitationStartDate\":\"2019-04-18\",\"nextMaintenanceDate\":\"2025-03-01\",\"monthOfCollection\":\"06-2019\",\"electricityRate\":\"???\",\"consumptionValue\":null,\"consumptionValueMeteringUnit\":null,\"multiplicator\":null,\"activeValuesNumber\":1,\"billingType\":null,\"source\":\"Личный кабинет\",\"viewOrder\":2,\"valuesMeteringUnits\":[\"\",\"\",\"\"]}]";
        public const string EXAMPLE_2 = "[{\"meterType\":\"Тепло\",\"meterModelName\":\"Danfoss INDIV 10X\",\"meterNumber\":\"8170385\",\"status\":\"Работает\",\"isWorking\":true,\"lastValues\":[742.255,null,null],\"exploitationStartDate\":\"\",\"nextMaintenanceDate\":\"2015-02-11\",\"monthOfCollection\":\"01-2019\",\"electricityRate\":\"???\",\"consumptionValue\":10.0,\"consumptionValueMeteringUnit\":\"Кубометр\",\"multiplicator\":0.0,\"activeValuesNumber\":1,\"billingType\":\"Расчет по нормативу\",\"source\":\"NONE\",\"viewOrder\":0,\"valuesMeteringUnits\":[\"Кубометр\",\"Кубометр\",\"Кубометр\"]},{\"meterType\":\"Электроэнергия\",\"meterModelName\":\"Энергомера СЕ102\",\"meterNumber\":\"8174910\",\"status\":\"Работает\",\"isWorking\":true,\"lastValues\":[742.255,534.42,null],\"exploitationStartDate\":\"\",\"nextMaintenanceDate\":\"2020-02-11\",\"monthOfCollection\":\"01-2019\",\"electricityRate\":\"???\",\"consumptionValue\":19.0,\"consumptionValueMeteringUnit\":\"Кубометр\",\"multiplicator\":0.0,\"activeValuesNumber\":2,\"billingType\":\"Расчет по показаниям\",\"source\":\"NONE\",\"viewOrder\":0,\"valuesMeteringUnits\":[\"Кубометр\",\"Кубометр\",\"Кубометр\"]},{\"meterType\":\"Горячая вода\",\"meterModelName\":\"СГВ-15\",\"meterNumber\":\"9104543\",\"status\":\"Работает\",\"isWorking\":true,\"lastValues\":[171.654,null,null],\"exploitationStartDate\":\"\",\"nextMaintenanceDate\":\"2020-11-01\",\"monthOfCollection\":\"01-2019\",\"electricityRate\":\"???\",\"consumptionValue\":7.0,\"consumptionValueMeteringUnit\":\"Кубометр\",\"multiplicator\":0.0,\"activeValuesNumber\":1,\"billingType\":\"Расчет по показаниям\",\"source\":\"NONE\",\"viewOrder\":0,\"valuesMeteringUnits\":[\"Кубометр\",\"Кубометр\",\"Кубометр\"]},{\"meterType\":\"Холодная вода\",\"meterModelName\":\"СХВ-15\",\"meterNumber\":\"8189330\",\"status\":\"Работает\",\"isWorking\":true,\"lastValues\":[231.654,null,null],\"exploitationStartDate\":\"\",\"nextMaintenanceDate\":\"2020-05-17\",\"monthOfCollection\":\"01-2019\",\"electricityRate\":\"???\",\"consumptionValue\":8.0,\"consumptionValueMeteringUnit\":\"Кубометр\",\"multiplicator\":0.0,\"activeValuesNumber\":1,\"billingType\":\"Расчет по показаниям\",\"source\":\"NONE\",\"viewOrder\":0,\"valuesMeteringUnits\":[\"Кубометр\",\"Кубометр\",\"Кубометр\"]}]";
        /// <summary>
        /// Divisor that turns the seconds between now and the maintenance date into days.
        /// </summary>
        const int SECONDS_PER_DAY = 86400;

        /// <summary>
        /// One client, created in the static constructor and reused by every GetMetersByRealty
        /// call.
        /// </summary>
        static readonly HttpClient client;
        static MetersWebWork()
        {
            client = new HttpClient();
        }

        /// <summary>
        /// Builds meters from EXAMPLE_1 through the same adapter; unlike GetMetersByRealty, the
        /// result keeps the JSON order and is not sorted by ViewOrder.
        /// </summary>
        public static List<MeterInfo> MockExample1()
        {
            // With MissingMemberHandling.Ignore, JSON members that have no MeterRaw property are
            // skipped instead of failing deserialization.
            var meters_raw = JsonConvert.DeserializeObject<List<MeterRaw>>(EXAMPLE_1, new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore });
            var meters = new List<MeterInfo>();
            foreach (var r in meters_raw)
                meters.Add(MeterDataAdapter.GetByRawData(r));
            return meters;
        }

        /// <summary>
        /// Same as MockExample1, but over EXAMPLE_2, the data that demo mode also uses.
        /// </summary>
        public static List<MeterInfo> MockExample2()
        {
            var meters_raw = JsonConvert.DeserializeObject<List<MeterRaw>>(EXAMPLE_2, new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore });
            var meters = new List<MeterInfo>();
            foreach (var r in meters_raw)
                meters.Add(MeterDataAdapter.GetByRawData(r));
            return meters;
        }

        /// <summary>
        /// Returns null when not signed in and throws on a non-success status, so callers must
        /// handle both outcomes.
        /// </summary>
        public static async Task<List<MeterInfo>> GetMetersByRealty(string realtyId, bool refreshCache = false, string organizaionAlias = null)
        {
            if (!AccountManager.IsAuthorized)
                return null;
            // In demo mode, EXAMPLE_2 replaces the server response, is sorted the same way, and no
            // request is sent.
            if (await OfflineDemo.IsDemoWithRandomDelay())
            {
                var meters_raw = JsonConvert.DeserializeObject<List<MeterRaw>>(EXAMPLE_2, new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore });
                var meters = new List<MeterInfo>();
                meters_raw.ForEach((raw) => { meters.Add(MeterDataAdapter.GetByRawData(raw)); });
                // Ascending ViewOrder. Meters with equal ViewOrder (every record in EXAMPLE_2 uses
                // 0) keep no guaranteed relative order, because List.Sort is not stable.
                meters.Sort((i1, i2) =>
                {
                    return i1.ViewOrder.CompareTo(i2.ViewOrder);
                });
                return meters;
            }
            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(string.Format("{0}/rest/site/getMeterInfoWithLastValue?realtyId={1}", ApplicationHostSettings.REST_webaddress, realtyId))
            };
            // Auth headers are added only when an authenticator exists; without one, the request
            // goes out without them.
            AccountManager.Authenticator?.Authenticate(request.Headers);
            using (var response = await client.SendAsync(request))
            {
                // The body is read before the status check, but only a successful response is
                // parsed.
                var content = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    var meters_raw = JsonConvert.DeserializeObject<List<MeterRaw>>(content, new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore });
                    var meters = new List<MeterInfo>();
                    meters_raw.ForEach((raw) => { meters.Add(MeterDataAdapter.GetByRawData(raw)); });
                    meters.Sort((i1, i2) =>
                    {
                        return i1.ViewOrder.CompareTo(i2.ViewOrder);
                    });
                    return meters;
                }
                else
                {
                    throw new Exception("Data is not loaded");
                }
            }
        }


        public static void GetMetersByUserId()
        {

        }

    }
}
