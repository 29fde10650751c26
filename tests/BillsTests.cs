using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Text.RegularExpressions;
using Welnolin.Tests.Harness;
using Xunit;
using Phone = PhoneStandIn.Phone;

namespace Welnolin.Tests
{
    /// <summary>Bills and payments, as the seeded user (+70000000000): realty 9392 "Примерная 1, 114" with
    /// account 10000001 (debt 6 467,88 ₽, four bills, two payments); realty 9394 "Примерная 1, 7" has two accounts.</summary>
    public class BillsTests : AppTest
    {
        const string AmountMessage = "Проверьте правильность суммы оплаты";

        /// <summary>Taps the element whose block on the screen holds the text: the nearest numbered line above it,
        /// or with <paramref name="item"/> the nearest list item above it (a carousel card, not its status line).</summary>
        string TapBlock(Phone phone, string text, bool item = false)
        {
            var n = -1;
            foreach (var line in Screen.Split('\n'))
            {
                var m = Regex.Match(line, item ? @"^\s*\[(\d+)\] item:" : @"^\s*\[(\d+)\]");
                if (m.Success) n = int.Parse(m.Groups[1].Value);
                if (line.Contains(text) && n >= 0) return Do(phone, "tap " + n);
            }
            throw new Xunit.Sdk.XunitException($"no element with \"{text}\" on the screen:\n{Screen}");
        }

        /// <summary>An amount as the app shows it in Russian: groups split by a no-break space, then the rouble sign.</summary>
        static string Rub(string amount) => amount.Replace(' ', '\u00A0') + " ₽";

        /// <summary>Signs the seeded user in and opens the account screen from the home menu.</summary>
        Phone OpenAccount()
        {
            var phone = Launch();
            SignIn(phone, "0000000000", "123");
            TapBlock(phone, "Начисления и оплаты");
            Assert.Contains("(BillsPaymentsPage)", Screen);
            return phone;
        }

        /// <summary>From the account screen to the amount page.</summary>
        Phone OpenPayment()
        {
            var phone = OpenAccount();
            Tap(phone, "button: Оплатить онлайн");
            Assert.Contains("(EnterAdvancedPaymentAmountPage)", Screen);
            return phone;
        }

        [Fact]
        public void AccountScreenShowsBalanceBillsAndPayments()
        {
            var phone = OpenAccount();
            Assert.Contains("ЛС 10000001", Screen);
            Assert.Contains("К оплате " + Rub("6 467,88"), Screen);
            // Bills (with their receipts) first; payments (confirmed) behind the second switch.
            Assert.Contains(Rub("3 120,40"), Screen);
            Assert.Contains("(icon:file)", Screen);
            Assert.DoesNotContain("(icon:ok)", Screen);

            Do(phone, "toggle " + Number(Screen, "switch: off"));
            Assert.Contains(Rub("2 980,10"), Screen);
            Assert.Contains("(icon:ok)", Screen);
            Assert.DoesNotContain(Rub("3 120,40"), Screen);

            // The bills status on the realty carousel opens the same screen (route //app/realty/accountview?id=).
            Do(phone, "back");
            TapBlock(phone, "К оплате " + Rub("6 467,88"));
            Assert.Contains("(BillsPaymentsPage)", Screen);
            Assert.Contains("ЛС 10000001", Screen);
            Assert.Contains(Rub("3 120,40"), Screen);
        }

        [Fact]
        public void RealtyWithSeveralAccountsListsThemFirst()
        {
            var phone = Launch();
            SignIn(phone, "0000000000", "123");
            Do(phone, "tab 3");
            Tap(phone, "Добавить");
            Type(phone, "Улица и номер дома", "Примерная");
            Tap(phone, "ул. Примерная, д. 1");
            Type(phone, "\"0000\"", "7");
            Type(phone, "\"00000000\"", "10000005");
            Tap(phone, "Добавить объект");
            Do(phone, "answer Ок", "tab 1");
            TapBlock(phone, "Примерная 1, 7", item: true);
            TapBlock(phone, "Начисления и оплаты");

            Assert.Contains("(BillsListPage)", Screen);
            Assert.Contains("Переплата +" + Rub("120,50"), Screen);
            Assert.Contains("К оплате " + Rub("312,40"), Screen);
            TapBlock(phone, "Капитальный ремонт");
            Assert.Contains("(BillsPaymentsPage)", Screen);
            Assert.Contains("ЛС 10000006", Screen);
            Assert.Contains(Rub("156,20"), Screen);
        }

        [Fact]
        public async Task ReceiptOfABillOpensItsFile()
        {
            var phone = OpenAccount();
            Do(phone, "tap " + Number(Screen, "image button: (icon:file)"));
            var url = Regex.Match(Screen, @"opened: (\S+\.pdf)").Groups[1].Value;
            Assert.StartsWith(Server.Url + "/files/bills/", url);

            using var http = new HttpClient();
            var pdf = await http.GetByteArrayAsync(url);
            var text = System.Text.Encoding.ASCII.GetString(pdf);
            Assert.StartsWith("%PDF", text);
            Assert.Contains("10000001", text);
        }

        [Fact]
        public void EmptyOrTooSmallAmountAndMissingEmailAreRefused()
        {
            var phone = OpenPayment();
            Assert.Contains("entry \"Сумма к оплате\": 6467,88", Screen);
            foreach (var amount in new[] { "", "0,5" })
            {
                Type(phone, "Сумма к оплате", amount);
                Assert.Contains(AmountMessage, Screen);
                Tap(phone, "Оплатить картой");
                Assert.Contains("-- alert: Информация", Screen);
                Assert.Contains("  " + AmountMessage, Screen);
                Do(phone, "answer OK");
            }
            Type(phone, "Сумма к оплате", "1");
            Assert.DoesNotContain(AmountMessage, Screen);

            // The account screen asks for the receipt's e-mail before the amount page.
            Do(phone, "back");
            Type(phone, "email для получения чека", "");
            Tap(phone, "button: Оплатить онлайн");
            Assert.Contains("-- alert: Информация", Screen);
            Assert.Contains("Поле email не заполнено", Screen);
            Do(phone, "answer OK");
            Assert.Contains("(BillsPaymentsPage)", Screen);
            Assert.Empty(Server.State.PaymentRequests());
        }

        [Fact]
        public async Task PaymentOpensThePaymentPageAndStaysUnpaid()
        {
            var phone = OpenPayment();
            Type(phone, "Сумма к оплате", "150,50");
            Tap(phone, "Оплатить картой");

            Assert.Contains("(AdvancedPaymentWebViewPage)", Screen);
            var request = Assert.Single(Server.State.PaymentRequests());
            Assert.Equal(150.50m, request.Amount);
            Assert.Equal("10000001", request.Account);
            Assert.False(request.Paid);
            Assert.Contains("web: " + Server.Url + "/pay/" + request.Id, Screen);
            using var http = new HttpClient();
            Assert.Contains("не оплачено", await http.GetStringAsync(Server.Url + "/pay/" + request.Id));

            // The second option opens the payment page in the browser (openWithType BROWSER).
            Do(phone, "back");
            Tap(phone, "Оплатить через СБП");
            var second = Server.State.PaymentRequests().Last();
            Assert.Contains("opened: " + Server.Url + "/pay/" + second.Id, Screen);
            Assert.False(second.Paid);
        }

        [Fact]
        public void PaidPaymentShowsInHistoryAndBalance()
        {
            var phone = OpenPayment();
            Type(phone, "Сумма к оплате", "150,50");
            Tap(phone, "Оплатить картой");
            Assert.True(Server.State.MarkPaid(Assert.Single(Server.State.PaymentRequests()).Id));

            Do(phone, "back", "back", "back");
            TapBlock(phone, "Начисления и оплаты");
            Assert.Contains("К оплате " + Rub("6 317,38"), Screen);
            Do(phone, "toggle " + Number(Screen, "switch: off"));
            Assert.Contains(Rub("150,50"), Screen);
        }
    }
}
