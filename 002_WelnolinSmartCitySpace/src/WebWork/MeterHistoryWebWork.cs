/*
 * Fetches a page of a meter's reading history from the REST service and turns the response into
 * MeterHistory models. GetMeterHistoryAsync gives the base class's ExecuteRequestAsync two things:
 * a factory that builds the GET request, and a callback. The callback deserializes the body into
 * MeterHistoryRaw and passes it to ParseMeterHistory. The raw classes at the end mirror the
 * response: one envelope with a shared active-values count, plus a list of per-reading entries.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Settings;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public class MeterHistoryWebWork : WebWorkBase, IMeterHistoryWebWork
    {

        /// <summary>
        /// offset and limit are sent as query strings unchanged, so the server decides the paging;
        /// meterId is sent as meterVerCommonId.
        /// </summary>
        public async Task<List<MeterHistory>> GetMeterHistoryAsync(string meterId, int offset, int limit)
        {
            // The request is built inside a lambda, so it is created only when ExecuteRequestAsync
            // invokes the factory.
            return await ExecuteRequestAsync(() => CreateGetRequest("/rest/site/getOrgMeterValueHistory",
                new Dictionary<string, string>
                {
                    { "meterVerCommonId", meterId },
                    { "offset", offset.ToString() },
                    { "limit", limit.ToString() }
                }), (content) =>
                {
                    var rawData = Deserialize<MeterHistoryRaw>(content);
                    return ParseMeterHistory(rawData);
                });
        }

        /// <summary>
        /// A null envelope or null list gives an empty list, not null. Every entry receives the
        /// envelope's ActiveValuesNumber, so with a count of 2 and five readings, all five report
        /// 2.
        /// </summary>
        private List<MeterHistory> ParseMeterHistory(MeterHistoryRaw meterHistoryRaw)
        {
            var meterHistories = new List<MeterHistory>();
            if (meterHistoryRaw?.MeterValuesHistoryList == null)
            {
                return meterHistories;
            }
            foreach (var rawValue in meterHistoryRaw.MeterValuesHistoryList)
            {
                var meterHistory = new MeterHistory
                {
                    BillingType = rawValue.BillingType,
                    ConsumptionValue1 = rawValue.ConsumptionValue1,
                    ConsumptionValue2 = rawValue.ConsumptionValue2,
                    ConsumptionValue3 = rawValue.ConsumptionValue3,
                    ConsumptionValueMeteringUnit1 = rawValue.ConsumptionValueMeteringUnit1,
                    ConsumptionValueMeteringUnit2 = rawValue.ConsumptionValueMeteringUnit2,
                    ConsumptionValueMeteringUnit3 = rawValue.ConsumptionValueMeteringUnit3,
                    SendDate = rawValue.SendDate,
                    Source = rawValue.Source,
                    Value1 = rawValue.Value1,
                    Value2 = rawValue.Value2,
                    Value3 = rawValue.Value3,
                    ValuesMeteringUnits = rawValue.ValuesMeteringUnits,
                    ActiveValuesNumber = meterHistoryRaw.ActiveValuesNumber
                };
                meterHistories.Add(meterHistory);
            }
            return meterHistories;
        }

    }

    /// <summary>
    /// Response envelope; ActiveValuesNumber belongs to the whole list, not to a single reading.
    /// </summary>
    public class MeterHistoryRaw
    {
        public int ActiveValuesNumber { get; set; }
        public List<MeterHistoryValueRaw> MeterValuesHistoryList { get; set; }
    }
    /// <summary>
    /// One historical reading with up to three values and three consumptions, each consumption
    /// paired with its own unit string; all fields are copied one-to-one into MeterHistory.
    /// </summary>
    public class MeterHistoryValueRaw
    {
        public double Value1 { get; set; }
        public double Value2 { get; set; }
        public double Value3 { get; set; }
        public double ConsumptionValue1 { get; set; }
        public double ConsumptionValue2 { get; set; }
        public double ConsumptionValue3 { get; set; }
        public string ConsumptionValueMeteringUnit1 { get; set; }
        public string ConsumptionValueMeteringUnit3 { get; set; }
        public string ConsumptionValueMeteringUnit2 { get; set; }
        public string[] ValuesMeteringUnits { get; set; }
        public System.DateTime SendDate { get; set; }
        public string BillingType { get; set; }
        public string Source { get; set; }
    }
}
