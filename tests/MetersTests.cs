/*
 * Tests the meters pages against seeded realty data: the meter list per realty, a meter's history
 * views, and the readings page with its send action. The helpers find entries relative to a
 * meter's serial number in the screen dump, type values, and press the send icon. MeterOf then
 * reads the stored meter back from Server.State to check what the server kept. Most tests sign in
 * a new user with both realties; switching realty on a page swaps the meters shown.
 */
using System.Linq;
using System.Text.RegularExpressions;
using PortalStandIn;
using Welnolin.Tests.Harness;
using Xunit;
using Phone = PhoneStandIn.Phone;

namespace Welnolin.Tests
{
    /// <summary>Meters: the meter list, a meter's reading history, entering and sending readings.</summary>
    public class MetersTests : AppTest
    {
        // Realty 9392 "Примерная 1, 114": cold 19923015 (328.831), hot 10028720 (263.806), electricity 131040009188.
        // Realty 17833 "Тестовая 2, 230": cold 10023590 (121.17), heat 0451277, electricity 007495038021394 (two tariffs),
        // electricity 41829307 (three tariffs), gas 3309871 (no reading yet).

        /// <summary>Types a reading into the meter's scale entry (0-based tariff) on the readings page.</summary>
        string Reading(Phone phone, string serial, string value, int tariff = 0)
        {
            // Only the text after the line holding the first occurrence of the serial is searched,
            // so the entries found belong to that meter or to later ones. The tariff index picks
            // the nth entry below; for 41829307, tariff 2 is its third scale. If the serial is not
            // on the screen, IndexOf returns -1 and Substring throws.
            var below = Screen.Substring(Screen.IndexOf("\n", Screen.IndexOf(serial)));
            var entry = Regex.Matches(below, @"\[(\d+)\] entry")[tariff].Groups[1].Value;
            return Do(phone, $"type {entry} {value}");
        }

        /// <summary>
        /// The send action is icon-only, so it is found by its "(icon:send)" marker.
        /// </summary>
        string Send(Phone phone) => Do(phone, "tap " + Regex.Match(Screen, @"\[(\d+)\] \(icon:send\)").Groups[1].Value);

        /// <summary>
        /// Single throws unless exactly one meter across all houses has this serial.
        /// </summary>
        Meter MeterOf(string serial) => Server.State.Houses.SelectMany(h => h.Realties).SelectMany(r => r.Meters).Single(m => m.SerialNumber == serial);

        /// <summary>
        /// The text shown when a sent reading is refused; two tests share it.
        /// </summary>
        const string Refused = "Некоторые введенные значения могут быть некорректны";

        [Fact]
        public void MeterListShowsTheMetersOfTheSelectedRealty()
        {
            // Примерная 1 is selected first, so its meters show and 17833's cold meter 10023590
            // does not.
            var phone = NewUserWithTwoRealties();
            TapItem(phone, "Приборы учета");
            Assert.Contains("19923015", Screen);
            Assert.Contains("328.831 м³", Screen);
            // Multi-tariff meters show one line per scale, labelled here as День and later as Т3
            // for the three-tariff meter.
            Assert.Contains("День: 3054.93 кВт*ч", Screen);
            Assert.DoesNotContain("10023590", Screen);

            TapItem(phone, "Тестовая 2, 230");
            Assert.Contains("10023590", Screen);
            Assert.Contains("Т3: 1840.2 кВт*ч", Screen);
            Assert.DoesNotContain("19923015", Screen);
        }

        [Fact]
        public void MeterHistoryShowsTheReadingsAsTableChartAndMeter()
        {
            var phone = NewUserWithTwoRealties();
            TapItem(phone, "Приборы учета");
            TapItem(phone, "10028720");
            Assert.Contains("== Примерная 1, 114 (MeterHistoryPage)", Screen);
            // Rows start at item 4, after the three view switches. Readings are listed newest
            // first, so 263.806 must come before 258.806, which comes before 254.1.
            var rows = Screen.Substring(Screen.IndexOf("[4] item:"));
            Assert.True(rows.IndexOf("263.806") < rows.IndexOf("258.806") && rows.IndexOf("258.806") < rows.IndexOf("254.1"), rows);

            // the switches: [1] Таблица, [2] График, [3] Прибор
            Do(phone, "toggle 2");
            Assert.DoesNotContain("263.806", Screen);
            // The chart shows consumption per month rather than readings. November is 263.806 −
            // 258.806 = 5, and October is 258.806 − 254.1 = 4.706.
            Assert.Matches(@"октябрь \d{4}  4,706 м³\s+ноябрь \d{4}  5 м³", Screen);

            Do(phone, "toggle 3");
            Assert.Contains("СГВ-15", Screen);
            Assert.Contains("263.806", Screen);
        }

        [Fact]
        public void ReadingsSentForTwoMetersAreStoredAndAFailingOneIsRefused()
        {
            var phone = NewUserWithTwoRealties();
            TapItem(phone, "Показания");
            // The hint shows the last reading with a comma as the decimal separator.
            Assert.Contains("Показания за Ноябрь: 328,831 м³", Screen);
            Assert.Matches(@"Показания за Декабрь принимаются до 20 Декабря", Screen);

            // Both comma and dot are accepted as the decimal separator.
            Reading(phone, "19923015", "333,5");
            Reading(phone, "10028720", "270.1");
            // The consumption shown for the cold meter is 333.5 − 328.831 = 4.669.
            Assert.Contains("+4,669 м³", Screen);
            Send(phone);
            Assert.Contains("Показания приняты", Screen);
            Do(phone, "answer Ок");

            // A jump from 333.5 to 500 is refused, so the stored maximum stays at 333.5.
            Reading(phone, "19923015", "500");
            Send(phone);
            Assert.Contains(Refused, Screen);
            Assert.Contains("Ошибка ввода", Screen);
            Do(phone, "answer Ок");
            Assert.Equal(333.5m, MeterOf("19923015").Readings.Max(r => r.Values[0]));

            Do(phone, "back");
            TapItem(phone, "Приборы учета");
            Assert.Contains("270.1 м³", Screen);
            TapItem(phone, "10028720");
            // The history entry sent from the app shows consumption of 270.1 − 263.806 = 6.294.
            Assert.Matches(@"Моб\. приложение\s+6\.294\s+м³\s+Показания:\s+270\.1", Screen);
        }

        /// <summary>Opens the readings page on realty 17833.</summary>
        string ReadingsOfTestovaya(Phone phone)
        {
            TapItem(phone, "Показания");
            return TapItem(phone, "Тестовая 2, 230");
        }

        [Fact]
        public void AFailingReadingStopsTheSendEvenWhenALaterMeterIsFine()
        {
            var phone = NewUserWithTwoRealties();
            ReadingsOfTestovaya(phone);
            // The cold meter fails at 500, while the gas value would pass on its own. Neither is
            // stored: gas keeps no reading and the cold meter keeps its two existing ones.
            Reading(phone, "10023590", "500");
            Reading(phone, "3309871", "7,5");
            Send(phone);
            Assert.Contains(Refused, Screen);
            Assert.Empty(MeterOf("3309871").Readings);
            Assert.Equal(2, MeterOf("10023590").Readings.Count);
        }

        [Fact]
        public void ThreeTariffMetersAndMetersWithoutAReadingLoadAndSend()
        {
            var phone = NewUserWithTwoRealties();
            ReadingsOfTestovaya(phone);
            Assert.Contains("Показания за Ноябрь: 1840,2 кВт*ч", Screen);
            var gas = Screen.Substring(Screen.IndexOf("3309871"));
            // The gas meter has no previous reading, so no hint line appears in its part of the
            // screen.
            Assert.DoesNotContain("Показания за", gas);

            // no previous reading: no limits around 0; the server still refuses more digits than the meter has
            Reading(phone, "3309871", "1234567");
            Send(phone);
            // The refusal for too many digits comes back as a transfer error, not as the
            // input-error text.
            Assert.Contains("Ошибка передачи данных", Screen);
            Do(phone, "answer Ок");
            Reading(phone, "3309871", "120");
            // Tariff indices 0 to 2 pick the three scale entries below 41829307 in screen order.
            Reading(phone, "41829307", "5300", 0);
            Reading(phone, "41829307", "3200", 1);
            Reading(phone, "41829307", "1850", 2);
            Send(phone);
            Assert.Contains("Показания приняты", Screen);
            Assert.Equal(new[] { 120m }, MeterOf("3309871").Readings.Single().Values);
            // The lowest MonthsAgo is the newest reading, which must hold all three tariff values.
            Assert.Equal(new[] { 5300m, 3200m, 1850m }, MeterOf("41829307").Readings.OrderBy(r => r.MonthsAgo).First().Values);
        }

        [Fact]
        public void AReadingBeyondTheUsualConsumptionIsSentOnlyWhenConfirmed()
        {
            var phone = NewUserWithTwoRealties();
            ReadingsOfTestovaya(phone);
            // 19,6 on heat meter 0451277 exceeds the usual consumption, so a confirmation is asked
            // for. Cancelling sends nothing and leaves its two readings.
            Reading(phone, "0451277", "19,6");
            Send(phone);
            Assert.Contains("Расход превышает допустимые нормы", Screen);
            Do(phone, "answer Отмена");
            Assert.Equal(2, MeterOf("0451277").Readings.Count);

            // Sending again asks again, and confirming with Передать stores the value.
            Send(phone);
            Do(phone, "answer Передать");
            Assert.Contains("Показания приняты", Screen);
            Assert.Equal(19.6m, MeterOf("0451277").Readings.Max(r => r.Values[0]));
        }

        [Fact]
        public void SentReadingsComeBackFilledInAndAreNotSentAgain()
        {
            var phone = NewUserWithTwoRealties();
            TapItem(phone, "Показания");
            Reading(phone, "19923015", "333,5");
            Send(phone);
            Do(phone, "answer Ок", "back");
            TapItem(phone, "Показания");
            // The sent value reappears in its entry. Sending again without changes reports nothing
            // to send, and only one user reading is stored.
            Assert.Matches(@"entry """": 333[.,]5", Screen);
            Send(phone);
            Assert.Contains("Нечего передавать", Screen);
            Assert.Single(MeterOf("19923015").Readings, r => r.ByUser);
        }
    }
}
