/*
 * Turns realty JSON into Realty models for the app. ParseJson and ParseJsonSync deserialize a JSON
 * array into RealtyRaw records and hand each record to RealtyDataAdopter.GetFromRawData. That
 * method copies feature flags keyed by the string constants, builds Account entries, picks a
 * primary account, and sets a localized address, type name and status labels. Only ParseJson also
 * writes each result into an optional IDataStore, one after another. GetRealties does no parsing
 * of its own: it asks the IRealtyWebWork service resolved through Xamarin's DependencyService.
 * Mock1 and Mock2 hold sample JSON payloads.
 */
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Welnolin.SmartCitySpace.Localization.Text;

namespace Welnolin.SmartCitySpace.WebWork
{
    public static class RealtyWebWork
    {
        /// <summary>
        /// Sample JSON arrays of three realty records. Mock1 below lists the same ids in a
        /// different order. Mock2 writes dayPeriodEnd as a string, while Mock1 writes it as a
        /// number.
        /// </summary>
        public const string Mock2 = "[{\"id\":\"9392\",\"realtyType\":\"Квартира\",\"realtyNumber\":\"114\",\"currentDate\":\"07.08.19\",\"notificationCount\":0,\"addressString\":\"Примерная 1\",\"accounts\":[{\"id\":\"10000001\",\"accountNumber\":\"10000001\",\"serviceName\":\"ЖКУ\",\"serviceType\":\"HCS\",\"requireMeters\":false,\"serviceIds\":[\"1\"],\"balance\":-6467.88,\"saldoBillingPeriod\":null,\"saldoBalanceUpdateDate\":\"17.05.19\",\"billBillingPeriod\":\"01.05.19\",\"debtAmount\":5964.36,\"isSentMeterReadings\":false,\"lastPaymentDate\":\"15.04.19\",\"lastPaymentAmount\":5810.00,\"cameraVendor\":\"AKADO\"}],\"addressToBillMap\":null,\"dayPeriodEnd\":\"2019-08-20T23:59:00.000+0000\",\"billingPeriodStarted\":false,\"saldoArrearsAlert\":false},{\"id\":\"17833\",\"realtyType\":\"Квартира\",\"realtyNumber\":\"230\",\"currentDate\":\"07.08.19\",\"notificationCount\":0,\"addressString\":\"Тестовая 2\",\"accounts\":[{\"id\":\"10000002\",\"accountNumber\":\"10000002\",\"serviceName\":\"ЖКУ\",\"serviceType\":\"HCS\",\"requireMeters\":false,\"serviceIds\":[\"1\"],\"balance\":100.00,\"saldoBillingPeriod\":null,\"saldoBalanceUpdateDate\":\"17.05.19\",\"billBillingPeriod\":\"01.05.19\",\"debtAmount\":5030.80,\"isSentMeterReadings\":true,\"lastPaymentDate\":\"08.05.19\",\"lastPaymentAmount\":6536.20,\"cameraVendor\":\"FORPOST\"}],\"addressToBillMap\":null,\"dayPeriodEnd\":\"2019-08-20T23:59:00.000+0000\",\"billingPeriodStarted\":false,\"saldoArrearsAlert\":false},{\"id\":\"100515\",\"realtyType\":\"Паркинг\",\"realtyNumber\":\"1-71\",\"currentDate\":\"07.08.19\",\"notificationCount\":0,\"addressString\":\"Примерная 3\",\"accounts\":[{\"id\":\"10000003\",\"accountNumber\":\"10000003\",\"serviceName\":\"ЖКУ\",\"serviceType\":\"HCS\",\"requireMeters\":false,\"serviceIds\":[\"1\"],\"balance\":0.65,\"saldoBillingPeriod\":null,\"saldoBalanceUpdateDate\":\"17.05.19\",\"billBillingPeriod\":\"01.05.19\",\"debtAmount\":542.19,\"isSentMeterReadings\":false,\"lastPaymentDate\":\"07.05.19\",\"lastPaymentAmount\":563.00,\"cameraVendor\":\"AKADO\"}],\"addressToBillMap\":null,\"dayPeriodEnd\":\"2019-08-20T23:59:00.000+0000\",\"billingPeriodStarted\":false,\"saldoArrearsAlert\":false}]";

        public const string Mock1 = "[{\"id\":\"100515\",\"realtyType\":\"Паркинг\",\"realtyNumber\":\"1-71\",\"currentDate\":\"04.06.19\",\"notificationCount\":0,\"addressString\":\"Примерная 3\",\"accounts\":[{\"id\":\"10000003\",\"accountNumber\":\"10000003\",\"serviceName\":\"ЖКУ\",\"serviceType\":\"HCS\",\"requireMeters\":false,\"serviceIds\":[\"1\"],\"balance\":0.65,\"saldoBillingPeriod\":null,\"saldoBalanceUpdateDate\":\"17.05.19\",\"billBillingPeriod\":\"01.05.19\",\"debtAmount\":542.19,\"isSentMeterReadings\":false,\"lastPaymentDate\":\"07.05.19\",\"lastPaymentAmount\":563.00,\"cameraVendor\":\"AKADO\"}],\"addressToBillMap\":null,\"dayPeriodEnd\":1561075140000,\"billingPeriodStarted\":false,\"saldoArrearsAlert\":false},{\"id\":\"17833\",\"realtyType\":\"Квартира\",\"realtyNumber\":\"230\",\"currentDate\":\"04.06.19\",\"notificationCount\":0,\"addressString\":\"Тестовая 2\",\"accounts\":[{\"id\":\"10000002\",\"accountNumber\":\"10000002\",\"serviceName\":\"ЖКУ\",\"serviceType\":\"HCS\",\"requireMeters\":false,\"serviceIds\":[\"1\"],\"balance\":100.00,\"saldoBillingPeriod\":null,\"saldoBalanceUpdateDate\":\"17.05.19\",\"billBillingPeriod\":\"01.05.19\",\"debtAmount\":5030.80,\"isSentMeterReadings\":true,\"lastPaymentDate\":\"08.05.19\",\"lastPaymentAmount\":6536.20,\"cameraVendor\":\"FORPOST\"}],\"addressToBillMap\":null,\"dayPeriodEnd\":1561075140000,\"billingPeriodStarted\":false,\"saldoArrearsAlert\":false},{\"id\":\"9392\",\"realtyType\":\"Квартира\",\"realtyNumber\":\"114\",\"currentDate\":\"04.06.19\",\"notificationCount\":0,\"addressString\":\"Примерная 1\",\"accounts\":[{\"id\":\"10000001\",\"accountNumber\":\"10000001\",\"serviceName\":\"ЖКУ\",\"serviceType\":\"HCS\",\"requireMeters\":false,\"serviceIds\":[\"1\"],\"balance\":-6467.88,\"saldoBillingPeriod\":null,\"saldoBalanceUpdateDate\":\"17.05.19\",\"billBillingPeriod\":\"01.05.19\",\"debtAmount\":5964.36,\"isSentMeterReadings\":true,\"lastPaymentDate\":\"15.04.19\",\"lastPaymentAmount\":5810.00,\"cameraVendor\":\"AKADO\"}],\"addressToBillMap\":null,\"dayPeriodEnd\":1561075140000,\"billingPeriodStarted\":false,\"saldoArrearsAlert\":false}]";

        /// <summary>
        /// These keys are looked up in RealtyRaw.Features by GetFromRawData. They are static
        /// fields, not constants, so assigning a new value changes which key each flag is read
        /// from.
        /// </summary>
        public static string SENDING_METER_VALUES = "sendingMeterValues";
        public static string ONLINE_PAYMENTS = "onlinePayments";
        public static string APPEALS = "appeals";
        public static string PROBLEM_REQUESTS = "problemRequests";
        public static string MARKETPLACE = "marketplace";
        public static string CCTV = "cctv";
        public static string POLLS = "polls";
        public static string NEWS = "news";
        public static string NEWSPAPERS = "newspapers";
        public static string METERS = "meters";
        public static string SALDO = "saldo";

        /// <summary>
        /// Reads a JSON file from a path relative to the process working directory and deserializes
        /// it into RealtyRaw records with the same settings as ParseJson. File.ReadAllText throws
        /// if the file is missing.
        /// </summary>
        public static void MockExample1()
        {
            var jsonSt = System.IO.File.ReadAllText(@"..\..\..\..\Materials/getRealtiesInfoAndStatus_1.json");
            var items = JsonConvert.DeserializeObject<List<RealtyRaw>>(jsonSt, new JsonSerializerSettings()
            {
                MissingMemberHandling = MissingMemberHandling.Ignore
            });
        }

        /// <summary>
        /// Resolves IRealtyWebWork from DependencyService on each call and returns the list from
        /// its GetRealtiesWithAccounts.
        /// </summary>
        public static async Task<List<Realty>> GetRealties(IDataStore<Realty> dataStore = null)
        {
            return await DependencyService.Get<IRealtyWebWork>().GetRealtiesWithAccounts();
        }

        /// <summary>
        /// jsonData must hold a JSON array. The literal null deserializes to a null list, and the
        /// foreach would then throw. MissingMemberHandling.Ignore lets JSON properties with no
        /// matching RealtyRaw member pass without error.
        /// </summary>
        public static async Task<List<Realty>> ParseJson(string jsonData, IDataStore<Realty> dataStore = null)
        {
            List<RealtyRaw> rawList = JsonConvert.DeserializeObject<List<RealtyRaw>>(jsonData, new JsonSerializerSettings()
            {
                MissingMemberHandling = MissingMemberHandling.Ignore
            });

            List<Realty> realties = new List<Realty>();

            foreach (RealtyRaw r in rawList)
            {
                var realty = RealtyDataAdopter.GetFromRawData(r);
                if (realty != null)
                {
                    realties.Add(realty);
                    if (dataStore != null)
                    {
                        // Store writes are awaited one at a time in list order. If AddItemAsync
                        // throws partway through, only the earlier realties have been stored and
                        // no list is returned.
                        await dataStore.AddItemAsync(realty);
                    }
                }
            }

            return realties;
        }

        /// <summary>
        /// Same conversion as ParseJson but synchronous; it never touches the dataStore argument.
        /// </summary>
        public static List<Realty> ParseJsonSync(string jsonData, IDataStore<Realty> dataStore = null)
        {
            List<RealtyRaw> rawList = JsonConvert.DeserializeObject<List<RealtyRaw>>(jsonData, new JsonSerializerSettings()
            {
                MissingMemberHandling = MissingMemberHandling.Ignore
            });

            List<Realty> realties = new List<Realty>();

            foreach (RealtyRaw r in rawList)
            {
                var realty = RealtyDataAdopter.GetFromRawData(r);
                if (realty != null)
                {
                    realties.Add(realty);
                }
            }

            return realties;
        }

        public static class RealtyDataAdopter
        {
            /// <summary>
            /// raw.Features must be non-null, because ContainsKey is called on it directly. A flag
            /// is assigned only when its key is present, so a missing key leaves that Realty
            /// property at its default value.
            /// </summary>
            public static Realty GetFromRawData(RealtyRaw raw)
            {
                Realty realty = new Realty();

                realty.Id = raw.Id;

                if (raw.Features.ContainsKey(APPEALS))
                {
                    realty.AppealsAllowed = raw.Features[APPEALS];
                }

                if (raw.Features.ContainsKey(ONLINE_PAYMENTS))
                {
                    realty.BillsAllowed = raw.Features[ONLINE_PAYMENTS];
                }

                if (raw.Features.ContainsKey(CCTV))
                {
                    realty.CCTVAllowed = raw.Features[CCTV];
                }

                if (raw.Features.ContainsKey(SENDING_METER_VALUES))
                {
                    realty.TransferMetersAllowed = raw.Features[SENDING_METER_VALUES];
                }

                if (raw.Features.ContainsKey(METERS))
                {
                    realty.MetersAllowed = raw.Features[METERS];
                }

                if (raw.Features.ContainsKey(NEWS))
                {
                    realty.NewsAllowed = raw.Features[NEWS];
                }

                if (raw.Features.ContainsKey(NEWSPAPERS))
                {
                    realty.NewspapersAllowed = raw.Features[NEWSPAPERS];
                }

                if (raw.Features.ContainsKey(POLLS))
                {
                    realty.PollAllowed = raw.Features[POLLS];
                }

                if (raw.Features.ContainsKey(MARKETPLACE))
                {
                    realty.MarketplaceAllowed = raw.Features[MARKETPLACE];
                }

                if (raw.Features.ContainsKey(PROBLEM_REQUESTS))
                {
                    realty.ProblemRequestAllowed = raw.Features[PROBLEM_REQUESTS];
                }

                if (raw.Features.ContainsKey(SALDO))
                {
                    realty.SaldoAllowed = raw.Features[SALDO];
                }

                // Holds the raw record of the primary account, because IsSentMeterReadings is read
                // from it after the loop and that field is not copied into Account.
                AccountRaw lastPaymentAccount = null;

                if(raw.Accounts != null)
                {
                    foreach (AccountRaw a in raw.Accounts)
                    {
                        Account acc = new Account()
                        {
                            Id = a.Id,
                            AccountNumber = a.AccountNumber,
                            Amount = a.Balance,
                            Title = a.ServiceName
                        };

                        realty.Accounts.Add(acc);

                        // An account counts as primary if its ServiceName equals the fixed
                        // Cyrillic string or "HCS", or if its ServiceType is "HCS". A later match
                        // overwrites an earlier one. For example, with accounts A (ServiceType
                        // "HCS") then B (ServiceName "HCS"), B becomes PrimaryAccount and its raw
                        // record drives the meter label.
                        if (a.ServiceName == "ЖКУ" || a.ServiceType == "HCS" || a.ServiceName == "HCS")
                        {
                            lastPaymentAccount = a;
                            realty.PrimaryAccount = acc;
                        }
                    }
                }

                // Both parts are trimmed and null-safe. For example, " Main 1 " and "114" give
                // "Main 1, 114", and if both are null the result is ", ". When the locale is EN,
                // the address is passed through Latinizer.Simple.
                var realtyAddress = raw.AddressString?.Trim() + ", " + raw.RealtyNumber?.Trim();
                realty.Address = Localization.Text.Locale == Localization.Lan.EN ? Localization.Latinizer.Simple(realtyAddress) : realtyAddress;

                // The bills label is set only when a primary account exists and the saldo feature
                // is on; otherwise BillsStatusLabel keeps the Realty default.
                if (realty.PrimaryAccount != null && realty.SaldoAllowed)
                {
                    realty.BillsStatusLabel = realty.PrimaryAccount.SumText;
                }

                // The meters label starts empty and gets the localized meter-readings-sent text
                // only when the primary raw account reports IsSentMeterReadings.
                realty.MetersStatusLabel = string.Empty;

                if (lastPaymentAccount != null && lastPaymentAccount.IsSentMeterReadings)
                {
                    realty.MetersStatusLabel = Get(TT.METER_READINGS_SENT);
                }

                // The raw type name is overwritten in every switch branch below, default included,
                // so the final RealtyTypeName always comes from localized text.
                realty.RealtyTypeName = raw.RealtyType;
                // The raw type is trimmed and passed through ToUpperStart before matching, so
                // surrounding whitespace does not stop a match. A null type stays null.
                string realtyType = raw.RealtyType?.Trim().ToUpperStart();

                // Each of the four known names sets its RealtyType and localized name. Any other
                // value, null included, falls to default and gives Unknown.
                switch (realtyType)
                {
                    case "Гараж":
                        realty.Type = Realty.RealtyType.Garage;
                        realty.RealtyTypeName = Get(TT.REALTY_TYPE_GARAGE);
                        break;
                    case "Квартира":
                        realty.Type = Realty.RealtyType.Apartment;
                        realty.RealtyTypeName = Get(TT.REALTY_TYPE_APARTMENT);
                        break;
                    case "Дом":
                        realty.Type = Realty.RealtyType.House;
                        realty.RealtyTypeName = Get(TT.REALTY_TYPE_HOUSE);
                        break;
                    case "Другое":
                        realty.Type = Realty.RealtyType.Other;
                        realty.RealtyTypeName = Get(TT.REALTY_TYPE_OTHER);
                        break;
                    default:
                        realty.Type = Realty.RealtyType.Unknown;
                        realty.RealtyTypeName = Get(TT.REALTY_TYPE_UNKNOWN);
                        break;
                }

                realty.RealtyTypeIcon = raw.RealtyTypeIcon;
                // A null, empty or whitespace icon from the server falls back to the fixed
                // "F084" glyph code.
                if (string.IsNullOrWhiteSpace(realty.RealtyTypeIcon))
                {
                    realty.RealtyTypeIcon = "F084";
                }

                return realty;
            }
            
        }
    }
}
