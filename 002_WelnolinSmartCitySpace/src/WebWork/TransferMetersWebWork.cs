/*
 * Fetches a realty's meter readings and billing-period data from the REST service, maps them to
 * the app's meter model, and posts user-entered readings back. GetExtendedMeterValues returns null
 * when the user is not authorized. Otherwise it loads mock JSON in demo mode or sends an
 * authenticated GET, then passes the deserialized raw data to DataAdapter.GetMeter. GetMeter
 * builds a MeterFace per item with one to three scales and attaches limit settings to each scale.
 * Each scale's EnteringValue starts as its existing reading, and PostMeterData later reads
 * EnteringValue back, packs it into TransferMeterData rows and posts them as JSON.
 */
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Auth;

namespace Welnolin.SmartCitySpace.WebWork
{
    public static class TransferMetersWebWork
    {
        /// <summary>
        /// One client instance is shared by every request in this class. Per-request details such
        /// as method, URI, body and auth headers go on each HttpRequestMessage, not on the client.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// One row of the POST body. Newtonsoft serializes public fields under their own names, so
        /// these lower-case names are the JSON keys the endpoint receives. An absent scale leaves
        /// its value null, and it is sent as null.
        /// </summary>
        public sealed class TransferMeterData
        {
            public string meterId;
            public int activeValuesNumber;
            public decimal? value1;
            public decimal? value2;
            public decimal? value3;
        }

        public static object GetExtendedMeterValues()
        {
            return null;
        }

        /// <summary>
        /// Resolves the account number if needed, converts each meter to a TransferMeterData row,
        /// and posts the list. It returns the response body on a 2xx status and a fixed error
        /// string otherwise. Exceptions from SendAsync are not caught and reach the caller.
        /// </summary>
        public static async Task<string> PostMeterData(List<MeterFace> meters, string realtyId, string accountNumber = null)
        {
            // With no account number supplied, it is looked up from the realty list. Each failed
            // step returns the same error string without sending anything.
            if (accountNumber == null)
            {
                List<Realty> realties = await RealtyWebWork.GetRealties();
                if (realties == null)
                    return "Ошибка";
                // Find returns the first realty whose Id matches, or null when none does.
                Realty realty = realties.Find(item => item.Id == realtyId);
                if (realty == null)
                    return "Ошибка";
                if (string.IsNullOrWhiteSpace(realty.AccountNumber))
                    return "Ошибка";
                accountNumber = realty.AccountNumber;
            }

            List<TransferMeterData> outData = new List<TransferMeterData>();
            foreach (MeterFace meter in meters)
            {
                // activeValuesNumber counts the scales that exist. For example, Scale1 and Scale2
                // present with Scale3 null gives 1 + 1 + 0 = 2, with value3 null. The values are
                // EnteringValue, which GetMeter prefilled with the existing reading, so an
                // unedited scale sends its old value.
                outData.Add(new TransferMeterData
                {
                    meterId = meter.MeterId,
                    activeValuesNumber = (meter.Scale1 != null ? 1 : 0) + (meter.Scale2 != null ? 1 : 0) + (meter.Scale3 != null ? 1 : 0),

                    value1 = meter.Scale1?.EnteringValue,
                    value2 = meter.Scale2?.EnteringValue,
                    value3 = meter.Scale3?.EnteringValue
                }
                );
            }

            string json = JsonConvert.SerializeObject(outData);

            var message = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(String.Format("{0}/rest/site/postMetersValues?realtyId={1}&accountNumber={2}&errorCounter=1",
                                                     ApplicationHostSettings.REST_webaddress,
                                                     realtyId,
                                                     accountNumber)),
                Content = new StringContent(json, Encoding.UTF8, "application/json")
            };
            // When no authenticator is set, the null-conditional skips this and the request goes
            // out without auth headers. It must run before SendAsync because it writes into
            // message.Headers.
            AccountManager.Authenticator?.Authenticate(message.Headers);

            // Disposing the response after the body has been read into a string releases the
            // connection back to the shared client.
            using (HttpResponseMessage response = await client.SendAsync(message))
            {
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStringAsync();
                }

                return "Ошибка передачи данных";
            }
        }

        /// <summary>
        /// Returns null without any request when the user is not authorized. In demo mode it reads
        /// mock JSON for the realty instead of calling the server.
        /// </summary>
        public static async Task<TransferMeterValues> GetExtendedMeterValues(string realtyId, string organizaionAlias = null)
        {
            if (!AccountManager.IsAuthorized)
                return null;

            if (await OfflineDemo.IsDemoWithRandomDelay())
            {
                string json = MockTransferMeters.JsonByRealtyId(realtyId);
                // A parse or mapping failure on the mock data is swallowed, and the method falls
                // through to return null.
                try {
                    return DataAdapter.GetMeter(JsonConvert.DeserializeObject<ExtendedMetersValuesRawData>(json));
                }
                catch (Exception) { }
                return null;
            }

            // The realty id is sent as realtyExternalId, while PostMeterData sends the same kind
            // of value as realtyId.
            var message = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(String.Format("{0}/rest/site/getMetersValues?realtyExternalId={1}",
                                                   ApplicationHostSettings.REST_webaddress,
                                                   realtyId))
            };

            AccountManager.Authenticator?.Authenticate(message.Headers);

            using (HttpResponseMessage response = await client.SendAsync(message))
            {
                // The body is deserialized and mapped whatever the status code. Exceptions from
                // deserializing or from GetMeter are not caught here.
                return DataAdapter.GetMeter(JsonConvert.DeserializeObject<ExtendedMetersValuesRawData>(await response.Content.ReadAsStringAsync()));
            }

        }

        public static class DataAdapter
        {
            /// <summary>
            /// Builds the app model from raw server data. It first fills the per-meter-type limit
            /// settings, then copies the billing-period fields, then creates one MeterFace per raw
            /// item with its scales and plan labels. Finally it sorts the meters by ViewOrder. raw
            /// and raw.MeterValueList must be non-null, even though the settings block may be
            /// missing.
            /// </summary>
            public static TransferMeterValues GetMeter(ExtendedMetersValuesRawData raw)
            {
                TransferMeterValues transferMeterValues = new TransferMeterValues();

                // The limit settings are optional. When any link in this chain is null,
                // MetersSettings receives no entries from here.
                Raw.Settings settings = raw?.MeterValueLimitSetting?.Settings;

                if (settings != null)
                {
                    transferMeterValues.MetersSettings.Add(MeterType.ColdWater, getMeterLimitsByRaw(settings.ColdWater));
                    transferMeterValues.MetersSettings.Add(MeterType.HotWater, getMeterLimitsByRaw(settings.HotWater));
                    transferMeterValues.MetersSettings.Add(MeterType.ElectricityDay, getMeterLimitsByRaw(settings.ElectricityDay));
                    transferMeterValues.MetersSettings.Add(MeterType.ElectricityNight, getMeterLimitsByRaw(settings.ElectricityNight));
                    transferMeterValues.MetersSettings.Add(MeterType.Gas, getMeterLimitsByRaw(settings.Gas));
                    transferMeterValues.MetersSettings.Add(MeterType.Heat, getMeterLimitsByRaw(settings.Heat));
                }

                transferMeterValues.PrevPrevBillingPeriod = raw.PrevPrevBillingPeriod;
                transferMeterValues.PrevBillingPeriod = raw.PrevBillingPeriod;
                transferMeterValues.CurrentBillingPeriod = raw.CurrentBillingPeriod;
                transferMeterValues.NextBillingPeriod = raw.NextBillingPeriod;
                transferMeterValues.UserBillingPeriod = raw.UserBillingPeriod;
                transferMeterValues.DayPeriodEndForCurrBillingPeriod = raw.DayPeriodEndForCurrBillingPeriod;
                transferMeterValues.IsLateToTransferData = raw.Late;
                transferMeterValues.NowCalculatingPeriod = raw.NowCalculatingPeriod;

                foreach (MeterValueItem item in raw.MeterValueList)
                {
                    // PrevUk and Uk are dereferenced without null checks for the period metadata,
                    // so each item must carry both. A missing ViewOrder becomes 0, and a missing
                    // IsLate becomes false.
                    MeterFace meter = new MeterFace()
                    {
                        MeterId = item.MeterId,
                        Model = item.Name,
                        SerialNumber = item.Number,
                        ViewOrder = item.ViewOrder ?? 0,
                        ResourceName = item.ResourceName,
                        ResourceTypeString = item.ResourceType,
                        ResourceType = GetResourceTypeByString(item.ResourceType),
                        PrevPeriodMeta = new ValueSourceMeta()
                        {
                            BillingPeriod = item.PrevUk.BillingPeriod,
                            BillingType = item.PrevUk.BillingType,
                            Source = item.PrevUk.Source
                        },
                        CurrentPeriodMeta = new ValueSourceMeta()
                        {
                            BillingPeriod = item.Uk.BillingPeriod,
                            BillingType = item.Uk.BillingType,
                            Source = item.Uk.Source
                        },
                        IsDataWasSentLate = item.IsLate ?? false,
                        SendValuesAccessStr = item.SendValuesAccess,
                        SendValueRestrictionReason = item.SendValueRestrictionReason,
                        DispatchingStatus = item.DispatchingStatus,
                        UserSendDate = item.UserSendDate,
                        BillingPeriod = item.BillingPeriod
                    };

                    // Matching is case- and whitespace-insensitive, so " allow " maps to ALLOW. A
                    // null or unrecognized string maps to UNKNOWN, and the raw text stays in
                    // SendValuesAccessStr.
                    switch (meter.SendValuesAccessStr?.Trim()?.ToUpper())
                    {
                        case "ALLOW":
                            meter.SendValuesAccess = SendValueAccess.ALLOW;
                            break;
                        case "ALLOW_WITH_NOTIFICATION":
                            meter.SendValuesAccess = SendValueAccess.ALLOW_WITH_NOTIFICATION;
                            break;
                        case "RESTRICT":
                            meter.SendValuesAccess = SendValueAccess.RESTRICT;
                            break;
                        default:
                            meter.SendValuesAccess = SendValueAccess.UNKNOWN;
                            break;
                    }

                    // The first scale is always created, even when ActiveValuesNumber is 0 or
                    // missing. Missing numeric values become 0, and the digit widths and resource
                    // type come from InputLength.
                    MeterScale scale1 = new MeterScale
                    {
                        ConsumptionValue = item.ConsumptionValue1 ?? 0,
                        ConsumptionValueMeteringUnit = Parsers.ParseMeteringUnit(item.ConsumptionValueMeteringUnit1),
                        ExistingValue = item.Value1 ?? 0,
                        PreLastPeriodValue = item.PrevUk?.Value1,
                        MonthOfPreLastPeriod = item.PrevUk?.BillingPeriod?.Month ?? 0,
                        LastPeriodValue = item.Uk?.Value1,
                        MonthOfLastPeriod = item.Uk?.BillingPeriod?.Month ?? 0,
                        IntegerDigitNum = item.InputLength?.IntegerPartLen ?? 0,
                        FractionalDigitNum = item.InputLength?.FractionalPartLen ?? 0,
                        ResourceTypeString = item.InputLength?.MeterResourceType,
                        ResourceType = GetResourceTypeByString(item.InputLength?.MeterResourceType)
                    };

                    // The edit value starts at the current reading, so a scale the user leaves
                    // untouched posts that reading unchanged.
                    scale1.EnteringValue = scale1.ExistingValue;

                    meter.Scales.Add(scale1);

                    // ActiveValuesNumber picks how many scales exist. For example, 1 gives only
                    // scale1, 2 adds scale2, and 3 adds scale3. Scales 2 and 3 reuse scale1's
                    // digit widths and resource type instead of reading their own.
                    if (item.ActiveValuesNumber > 1)
                    {
                        MeterScale scale2 = new MeterScale
                        {
                            ConsumptionValue = item.ConsumptionValue2 ?? 0,
                            ConsumptionValueMeteringUnit = Parsers.ParseMeteringUnit(item.ConsumptionValueMeteringUnit2),
                            ExistingValue = item.Value2 ?? 0,
                            PreLastPeriodValue = item.PrevUk.Value2,
                            MonthOfPreLastPeriod = item.PrevUk?.BillingPeriod?.Month ?? 0,
                            LastPeriodValue = item.Uk.Value2,
                            MonthOfLastPeriod = item.Uk?.BillingPeriod?.Month ?? 0,
                            IntegerDigitNum = scale1.IntegerDigitNum,
                            FractionalDigitNum = scale1.FractionalDigitNum,
                            ResourceTypeString = scale1.ResourceTypeString,
                            ResourceType = scale1.ResourceType
                        };
                        scale2.EnteringValue = scale2.ExistingValue;

                        meter.Scales.Add(scale2);
                    }

                    if (item.ActiveValuesNumber > 2)
                    {
                        MeterScale scale3 = new MeterScale
                        {
                            ConsumptionValue = item.ConsumptionValue3 ?? 0,
                            ConsumptionValueMeteringUnit = Parsers.ParseMeteringUnit(item.ConsumptionValueMeteringUnit3),
                            ExistingValue = item.Value3 ?? 0,
                            PreLastPeriodValue = item.PrevUk.Value3,
                            MonthOfPreLastPeriod = item.PrevUk?.BillingPeriod?.Month ?? 0,
                            LastPeriodValue = item.Uk.Value3,
                            MonthOfLastPeriod = item.Uk?.BillingPeriod?.Month ?? 0,
                            IntegerDigitNum = scale1.IntegerDigitNum,
                            FractionalDigitNum = scale1.FractionalDigitNum,
                            ResourceTypeString = scale1.ResourceTypeString,
                            ResourceType = scale1.ResourceType
                        };

                        scale3.EnteringValue = scale3.ExistingValue;

                        meter.Scales.Add(scale3);
                    }

                    // An electricity meter with exactly two scales is treated as day/night. Scale1
                    // gets the day label and ElectricityDay limits, and Scale2 gets the night
                    // label and ElectricityNight limits. These lookups expect the settings block
                    // to have filled those entries.
                    if (meter.ResourceType == ResourceType.Electricity && item.ActiveValuesNumber == 2
                        && meter.Scale1 != null && meter.Scale2 != null && meter.Scale3 == null)
                    {
                        meter.Scale1.MeterPlan = Text.Get(TT.METER_PLAN_ELECTRICITY_DAY);
                        meter.Scale1.Settings = transferMeterValues.MetersSettings[MeterType.ElectricityDay];
                        meter.Scale1.IsPlanSpecified = true;
                        meter.Scale2.MeterPlan = Text.Get(TT.METER_PLAN_ELECTRICITY_NIGHT);
                        meter.Scale2.Settings = transferMeterValues.MetersSettings[MeterType.ElectricityNight];
                        meter.Scale2.IsPlanSpecified = true;
                    }
                    else
                    {
                        // Every other meter gets generic T1/T2/T3 labels, and its limits are
                        // chosen by resource string and scale index. For example, a three-scale
                        // electricity meter maps index 0 to ElectricityDay and indexes 1 and 2 to
                        // ElectricityNight.
                        if (meter.Scale1 != null)
                        {
                            meter.Scale1.MeterPlan = Text.Get(TT.METER_PLAN_T1);
                            meter.Scale1.Settings = transferMeterValues.MetersSettings[GetMeterTypeByStringAndScaleNum(meter.ResourceTypeString, 0)];
                        }
                        if (meter.Scale2 != null)
                        {
                            meter.Scale2.MeterPlan = Text.Get(TT.METER_PLAN_T2);
                            meter.Scale2.Settings = transferMeterValues.MetersSettings[GetMeterTypeByStringAndScaleNum(meter.ResourceTypeString, 1)];
                        }
                        if (meter.Scale3 != null)
                        {
                            meter.Scale3.MeterPlan = Text.Get(TT.METER_PLAN_T3);
                            meter.Scale3.Settings = transferMeterValues.MetersSettings[GetMeterTypeByStringAndScaleNum(meter.ResourceTypeString, 2)];
                        }
                    }

                    transferMeterValues.Meters.Add(meter);
                }

                // Meters with equal ViewOrder, including all items that had none and became 0,
                // have no guaranteed relative order because List.Sort is not stable.
                transferMeterValues.Meters.Sort((i1, i2) => i1.ViewOrder.CompareTo(i2.ViewOrder));

                return transferMeterValues;

                // The raw limits are passed positive first, then negative, matching the
                // SettingsLimits constructor argument order.
                SettingsLimits getLimitsByRaw(Limits limits)
                {
                    return new SettingsLimits(limits.PositiveLimit, limits.NegativeLimit);
                }

                // Builds one meter type's settings from its error and impossible limit pairs. Both
                // sub-objects of meterLimits must be non-null.
                MeterSettings getMeterLimitsByRaw(Meterlimits meterLimits)
                {
                    return new MeterSettings
                    {
                        ErrorLimits = getLimitsByRaw(meterLimits.Error),
                        ImpossibleLimits = getLimitsByRaw(meterLimits.Impossible)
                    };
                }
            }

            /// <summary>
            /// Matching is trimmed and case-insensitive, so " hot " gives HotWater. Null or any
            /// unlisted string gives Other.
            /// </summary>
            public static ResourceType GetResourceTypeByString(string resourceTypeString)
            {
                switch (resourceTypeString?.Trim()?.ToUpper())
                {
                    case "COLD":
                        return ResourceType.ColdWater;
                    case "HOT":
                        return ResourceType.HotWater;
                    case "ELECTRICITY":
                        return ResourceType.Electricity;
                    case "HEAT":
                        return ResourceType.Heat;
                    case "GAS":
                        return ResourceType.Gas;

                    default:
                        return ResourceType.Other;
                }
            }

            /// <summary>
            /// Uses the same string matching as GetResourceTypeByString, but splits electricity by
            /// scale index. An index of 0 or below gives ElectricityDay, and any higher index gives
            /// ElectricityNight. Other resources ignore scaleNum.
            /// </summary>
            public static MeterType GetMeterTypeByStringAndScaleNum(string resourceTypeString, int scaleNum)
            {
                switch (resourceTypeString?.Trim()?.ToUpper())
                {
                    case "COLD":
                        return MeterType.ColdWater;
                    case "HOT":
                        return MeterType.HotWater;
                    case "ELECTRICITY":
                        if (scaleNum <= 0)
                            return MeterType.ElectricityDay;
                        else
                            return MeterType.ElectricityNight;
                    case "HEAT":
                        return MeterType.Heat;
                    case "GAS":
                        return MeterType.Gas;

                    default:
                        return MeterType.Other;
                }
            }

            /// <summary>
            /// Maps electricity to ElectricityGeneral, not to the day or night types that the
            /// per-scale mapping above uses.
            /// </summary>
            public static MeterType MeterTypeByResourceType(ResourceType resourceType)
            {
                switch (resourceType)
                {
                    case ResourceType.ColdWater:
                        return MeterType.ColdWater;
                    case ResourceType.Electricity:
                        return MeterType.ElectricityGeneral;
                    case ResourceType.Gas:
                        return MeterType.Gas;
                    case ResourceType.Heat:
                        return MeterType.Heat;
                    case ResourceType.HotWater:
                        return MeterType.HotWater;
                    default:
                        return MeterType.Other;
                }
            }

        }
    }
}
