// Part of the portal backend stand-in: meters with their last values, reading history, the readings form and sending readings.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace PortalStandIn;

public static class MeterEndpoints
{
    public static void Map(WebApplication app, PortalState s)
    {
        app.Get(s, "/rest/site/getMeterInfoWithLastValue", (c, u) =>
        {
            var realty = s.RealtyOf(u, c.Q("realtyId"));
            if (realty == null) return Api.Json(new object[0]);
            return Api.Json(realty.Meters.Select(m =>
            {
                var history = History(m);
                var last = history.FirstOrDefault();
                var before = history.Skip(1).FirstOrDefault();
                return new
                {
                    verCommonId = m.Id,
                    meterType = m.MeterType,
                    meterModelName = m.Model,
                    meterNumber = m.SerialNumber,
                    status = m.Status,
                    isWorking = m.Status == "Работает",
                    lastValues = Enumerable.Range(0, 3).Select(i => last != null && i < m.Scales ? Number(last.Values[i]) : "").ToList(),
                    valuesMeteringUnits = Units(m),
                    exploitationStartDate = m.ExploitationStartDate,
                    nextMaintenanceDate = m.NextMaintenanceDate,
                    monthOfCollection = last?.Period.ToString("yyyy-MM"),
                    consumptionValue = last != null && before != null ? last.Values[0] - before.Values[0] : 0,
                    consumptionValueMeteringUnit = m.Unit,
                    activeValuesNumber = m.Scales,
                    billingType = m.BillingType,
                    source = last?.Source,
                    viewOrder = m.ViewOrder,
                    electricityRate = "",
                    multiplicator = 1.0
                };
            }));
        });

        app.Get(s, "/rest/site/getOrgMeterValueHistory", (c, u) =>
        {
            var m = s.RealtiesOf(u).SelectMany(r => r.Meters).FirstOrDefault(x => x.Id == c.Q("meterVerCommonId"));
            if (m == null) return Api.Json(new { activeValuesNumber = 0, meterValuesHistoryList = new object[0] }, 404);
            var history = History(m);
            int.TryParse(c.Q("offset"), out var offset);
            if (!int.TryParse(c.Q("limit"), out var limit) || limit <= 0) limit = 24;
            return Api.Json(new
            {
                activeValuesNumber = m.Scales,
                meterValuesHistoryList = history.Skip(offset).Take(limit).Select(r =>
                {
                    var older = history.SkipWhile(x => x != r).Skip(1).FirstOrDefault();
                    decimal V(int i) => i < m.Scales ? r.Values[i] : 0;
                    decimal D(int i) => i < m.Scales && older != null ? r.Values[i] - older.Values[i] : 0;
                    return new
                    {
                        value1 = V(0), value2 = V(1), value3 = V(2),
                        consumptionValue1 = D(0), consumptionValue2 = D(1), consumptionValue3 = D(2),
                        consumptionValueMeteringUnit1 = m.Unit, consumptionValueMeteringUnit2 = m.Unit, consumptionValueMeteringUnit3 = m.Unit,
                        valuesMeteringUnits = Units(m),
                        sendDate = Api.Iso(r.SendDate),
                        billingType = m.BillingType,
                        source = r.Source
                    };
                })
            });
        });

        app.Get(s, "/rest/site/getMetersValues", (c, u) =>
        {
            var realty = s.RealtyOf(u, c.Q("realtyExternalId"));
            var p = s.Period;
            return Api.Json(new
            {
                meterValueList = (realty?.Meters ?? new()).Select(m => MeterValue(s, m)),
                meterValueLimitSetting = new
                {
                    settings = s.MeterLimits.ToDictionary(l => l.Key, l => new
                    {
                        error = new { positiveLimit = l.Value.Error.PositiveLimit, negativeLimit = l.Value.Error.NegativeLimit },
                        impossible = new { positiveLimit = l.Value.Impossible.PositiveLimit, negativeLimit = l.Value.Impossible.NegativeLimit }
                    })
                },
                prevPrevBillingPeriod = Api.Epoch(p.AddMonths(-2)),
                prevBillingPeriod = Api.Epoch(p.AddMonths(-1)),
                currentBillingPeriod = Api.Epoch(p),
                nextBillingPeriod = Api.Epoch(p.AddMonths(1)),
                userBillingPeriod = Api.Epoch(p),
                dayPeriodEndForCurrBillingPeriod = Api.Epoch(PeriodEnd(s)),
                nowCalculatingPeriod = false,
                late = DateTime.Now > PeriodEnd(s)
            });
        });

        app.Post(s, "/rest/site/postMetersValues", (c, u, body) =>
        {
            var realty = s.RealtyOf(u, c.Q("realtyId"));
            if (realty == null || realty.Accounts.All(a => a.Number != c.Q("accountNumber"))) return Api.Text("Объект или лицевой счёт не найден", 400);
            if (AuthEndpoints.Parse(body) is not JArray items || items.Count == 0) return Api.Text("Нет показаний для передачи", 400);
            var accepted = new List<(Meter meter, decimal[] values)>();
            foreach (var item in items)
            {
                var m = realty.Meters.FirstOrDefault(x => x.Id == (string)item["meterId"]);
                if (m == null) return Api.Text($"Прибор учёта {(string)item["meterId"]} не найден", 400);
                if (m.SendValuesAccess == "RESTRICT") return Api.Text($"Передача показаний прибора {m.SerialNumber} запрещена: {m.RestrictionReason}", 400);
                var previous = History(m).FirstOrDefault(r => r.Period < s.Period);
                var current = Current(s, m);
                var values = new decimal[m.Scales];
                for (int i = 0; i < m.Scales; i++)
                {
                    var sent = (decimal?)item["value" + (i + 1)];
                    // An untouched tariff comes back as the value the form started with (0 when there was none).
                    values[i] = sent is null or 0 && (current != null || previous != null) ? (current ?? previous).Values[i] : sent ?? 0;
                    var error = Check(s, m, i, values[i], previous?.Values[i]);
                    if (error != null) return Api.Text(error, 400);
                }
                accepted.Add((m, values));
            }
            foreach (var (m, values) in accepted)
            {
                m.Readings.RemoveAll(r => r.Period == s.Period);
                m.Readings.Add(new Reading { Period = s.Period, Values = values, SendDate = DateTime.Now, Source = "Моб. приложение", ByUser = true });
            }
            return Api.Text("Показания приняты");
        });
    }

    /// <summary>Readings newest first.</summary>
    public static List<Reading> History(Meter m) => m.Readings.OrderByDescending(r => r.Period).ToList();
    public static Reading Current(PortalState s, Meter m) => m.Readings.FirstOrDefault(r => r.Period == s.Period);
    /// <summary>Readings for the current period are taken until the 20th, end of day.</summary>
    public static DateTime PeriodEnd(PortalState s) => s.Period.AddDays(19).AddHours(23).AddMinutes(59);

    static string Check(PortalState s, Meter m, int scale, decimal value, decimal? previous)
    {
        var name = m.Scales > 1 ? $"{m.SerialNumber}, тариф {scale + 1}" : m.SerialNumber;
        if (value < 0) return $"Показания прибора {name} не могут быть отрицательными";
        if (Math.Truncate(value).ToString(CultureInfo.InvariantCulture).Length > m.IntegerLen) return $"Показания прибора {name} длиннее {m.IntegerLen} знаков";
        var key = m.ResourceType == "ELECTRICITY" ? (scale == 0 ? "ELECTRICITY_DAY" : "ELECTRICITY_NIGHT") : m.ResourceType;
        if (previous == null || !s.MeterLimits.TryGetValue(key, out var limit)) return null;
        var low = previous.Value - limit.Impossible.NegativeLimit;
        var high = previous.Value + limit.Impossible.PositiveLimit;
        return value < low || value > high ? $"Показания прибора {name} вне допустимых пределов: от {Number(low)} до {Number(high)}" : null;
    }

    static object MeterValue(PortalState s, Meter m)
    {
        var history = History(m);
        var uk = history.FirstOrDefault(r => r.Period < s.Period);
        var prevUk = history.SkipWhile(r => r != uk).Skip(1).FirstOrDefault();
        var current = Current(s, m);
        decimal? V(Reading r, int i) => r != null && i < m.Scales ? r.Values[i] : null;
        object Uk(Reading r) => new
        {
            value1 = V(r, 0), value2 = V(r, 1), value3 = V(r, 2),
            source = r?.Source, billingType = r == null ? null : m.BillingType,
            billingPeriod = r == null ? (long?)null : Api.Epoch(r.Period)
        };
        decimal C(int i) => uk != null && prevUk != null && i < m.Scales ? uk.Values[i] - prevUk.Values[i] : 0;
        return new
        {
            meterId = m.Id,
            name = m.Model,
            number = m.SerialNumber,
            resourceName = m.MeterType,
            resourceType = m.ResourceType,
            activeValuesNumber = m.Scales,
            value1 = V(current, 0), value2 = V(current, 1), value3 = V(current, 2),
            uk = Uk(uk),
            prevUk = Uk(prevUk),
            consumptionValue1 = C(0), consumptionValue2 = C(1), consumptionValue3 = C(2),
            consumptionValueMeteringUnit1 = m.Unit, consumptionValueMeteringUnit2 = m.Unit, consumptionValueMeteringUnit3 = m.Unit,
            valuesMeteringUnits = Units(m),
            inputLength = new { integerPartLen = m.IntegerLen, fractionalPartLen = m.FractionLen, meterResourceType = m.ResourceType },
            sendValuesAccess = m.SendValuesAccess,
            sendValueRestrictionReason = m.RestrictionReason,
            dispatchingStatus = "NONE",
            userSendDate = current?.ByUser == true ? Api.Epoch(current.SendDate) : (long?)null,
            billingPeriod = current != null ? Api.Epoch(current.Period) : (long?)null,
            isLate = current != null ? current.SendDate > PeriodEnd(s) : (bool?)null,
            viewOrder = m.ViewOrder
        };
    }

    static string[] Units(Meter m) => new[] { m.Unit, m.Unit, m.Unit };
    static string Number(decimal d) => d.ToString("0.###", CultureInfo.InvariantCulture);
}
