using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Text.RegularExpressions;
using Welnolin.Tests.Harness;
using Xunit;
using Phone = PhoneStandIn.Phone;

namespace Welnolin.Tests
{
    /// <summary>Bills and payments, as a new user who added a realty of Примерная 1: flat 114 has account 10000001
    /// (debt 6 467,88 ₽, four bills, two payments), flat 115 account 10000004 (nothing due), garage 7 two accounts.</summary>
    public class BillsTests : AppTest
    {
        const string AmountMessage = "Проверьте правильность суммы оплаты";

        /// <summary>Taps the element whose block on the screen holds the text (the nearest numbered line above it).</summary>
        string TapBlock(Phone phone, string text)
        {
            var n = -1;
            foreach (var line in Screen.Split('\n'))
            {
                var m = Regex.Match(line, @"^\s*\[(\d+)\]");
                if (m.Success) n = int.Parse(m.Groups[1].Value);
                if (line.Contains(text) && n >= 0) return Do(phone, "tap " + n);
            }
            throw new Xunit.Sdk.XunitException($"no element with \"{text}\" on the screen:\n{Screen}");
        }

        /// <summary>An amount as the app shows it in Russian: groups split by a no-break space, then the rouble sign.</summary>
        static string Rub(string amount) => amount.Replace(' ', '\u00A0') + " ₽";

        /// <summary>A new user with flat 114 (account 10000001, a debt) opens the account screen from the home menu.</summary>
        Phone OpenAccount(string realty = "114", string account = "10000001")
        {
            var phone = NewUserWith(realty, account);
            TapBlock(phone, "Начисления и оплаты");
            Assert.Contains("(BillsPaymentsPage)", Screen);
            return phone;
        }

        /// <summary>From the account screen to the amount page, with the receipt's e-mail typed: flat 115
        /// (account 10000004, nothing due: paying in advance).</summary>
        Phone OpenPayment()
        {
            var phone = OpenAccount("115", "10000004");
            Type(phone, "email для получения чека", "new@evdadex.example");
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
            var phone = NewUserWith("7", "10000005");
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
        public void MissingEmailEmptyOrTooSmallAmountAreRefused()
        {
            // The account screen asks for the receipt's e-mail before the amount page.
            var phone = OpenAccount("115", "10000004");
            Assert.Contains("entry \"Ваш email для получения чека\": \n", Screen + "\n");
            Tap(phone, "button: Оплатить онлайн");
            Assert.Contains("-- alert: Информация", Screen);
            Assert.Contains("Поле email не заполнено", Screen);
            Do(phone, "answer OK");
            Assert.Contains("(BillsPaymentsPage)", Screen);

            Type(phone, "email для получения чека", "new@evdadex.example");
            Tap(phone, "button: Оплатить онлайн");
            Assert.Contains("entry \"Сумма к оплате\": 0", Screen);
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
            Assert.Equal("10000004", request.Account);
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

            // The app reads balances with the realties (cached until they are reloaded): the next start shows it.
            phone = Launch(DataFolder);
            TapBlock(phone, "Начисления и оплаты");
            Assert.Contains("Переплата +" + Rub("150,50"), Screen);
            Do(phone, "toggle " + Number(Screen, "switch: off"));
            Assert.Contains(Rub("150,50"), Screen);
        }
    }
}
