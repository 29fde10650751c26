/*
 * Drives the app on a simulated phone through the home tab and the realties tab, and checks the
 * rendered screen text after each step. Each test signs in first. It either registers a fresh user
 * with SignedIn, or uses Launch and SignIn with a fixed account that already has both realties. It
 * then issues commands such as "tap N", "tab N" and "answer X" through Do. Elements in the screen
 * dump are numbered in brackets, so ListItem and ButtonAfter search that text for the number
 * beside a label before it is tapped. Some tests also read or change Server.State, either to check
 * what was stored or to make the server refuse a request.
 */
using System.Net.Http;
using System.Text.RegularExpressions;
using Welnolin.Tests.Harness;
using Xunit;
using Phone = PhoneStandIn.Phone;

namespace Welnolin.Tests
{
    /// <summary>The home tab (realty carousel, news, urgent notice, feature menu) and the realties tab (list, add, remove).</summary>
    public class HomeTests : AppTest
    {
        [Fact]
        public void NewUserAddsTwoRealtiesAndTheMenuFollowsTheSelectedOne()
        {
            // A freshly registered user has no realties yet, so the home tab is expected to show
            // the welcome text and the add-realty button.
            var phone = SignedIn(out _);
            Assert.Contains("Добро пожаловать!", Screen);
            Tap(phone, "Добавить недвижимость");
            // Account 10000002 matches flat 230 on this street, so the add succeeds. The
            // confirmation names the realty "Тестовая 2, 230", which is the label the carousel
            // uses later.
            AddRealty(phone, "Тестовая", "ул. Тестовая, д. 2", "230", "10000002");
            Assert.Contains("Объект «Тестовая 2, 230» добавлен", Screen);
            Do(phone, "answer Ок");
            Assert.Contains("(LiMainPage)", Screen);
            // The overpayment line shows that the home page loaded the new realty's balance after
            // the dialog closed.
            Assert.Contains("Переплата +100,00 ₽", Screen);

            // Tab 3 is the realties tab. Its add button opens the same form, and after the second
            // add both accounts must be listed.
            Do(phone, "tab 3");
            Tap(phone, "Добавить");
            AddRealty(phone, "Примерная 1", "ул. Примерная, д. 1", "114", "10000001");
            Do(phone, "answer Ок");
            Assert.Contains("(RealtyListPage)", Screen);
            Assert.Contains("л/c 10000001", Screen);
            Assert.Contains("л/c 10000002", Screen);

            // Back on the home tab the carousel holds both realties. Selecting each one must swap
            // the menu: the CCTV tile appears for Примерная 1 but not for Тестовая 2, which shows
            // polls.
            Do(phone, "tab 1");
            Do(phone, "tap " + ListItem(Screen, "Примерная 1, 114"));
            Assert.Contains("К оплате", Screen);
            Assert.Contains("Видеонаблюдение", Screen);
            Do(phone, "tap " + ListItem(Screen, "Тестовая 2, 230"));
            Assert.DoesNotContain("Видеонаблюдение", Screen);
            Assert.Contains("Голосования", Screen);
        }

        [Fact]
        public void NewsItemAndNewsTileOpenTheirWebPages()
        {
            // This fixed account already has both realties and the news, so no adding is needed.
            var phone = Launch();
            SignIn(phone, "0000000000", "123");
            // The news entry is a "tap" area rather than an "item", so ListItem searches with kind
            // "tap".
            Do(phone, "tap " + ListItem(Screen, "Начался отопительный сезон", "tap"));
            Assert.Contains("(WebViewPage)", Screen);
            // The web view renders as a "web: <url>" line. The captured URL is then fetched
            // directly to confirm the test server serves that article.
            var url = Regex.Match(Screen, @"web: (\S+)").Groups[1].Value;
            Assert.Equal(Server.Url + "/news/1", url);
            Assert.Contains("Начался отопительный сезон", new HttpClient().GetStringAsync(url).Result);

            Do(phone, "back");
            Do(phone, "tap " + ListItem(Screen, "Новости"));
            Assert.Contains("== Новости (WebViewPage)", Screen);
            // The trailing newline makes the match exact: the feed URL must end at /news with no
            // id after it.
            Assert.Contains($"web: {Server.Url}/news\n", Screen);
        }

        [Fact]
        public void MenuTilesAndTheUrgentNoticeOpenTheirPages()
        {
            var phone = Launch();
            SignIn(phone, "0000000000", "123");
            // Each pair is a menu tile label and the page type shown in parentheses once that tile
            // is open. "back" returns to the home tab, and the next tile's number is read fresh
            // from Screen.
            foreach (var (tile, page) in new[] { ("Показания", "TransferMeters"), ("Начисления и оплаты", "BillsPaymentsPage"), ("Обращения", "AppealsListPage"),
                ("Заявки", "ProblemRequestListPage"), ("Услуги и сервисы", "MarketplaceCategoryListPage"), ("Видеонаблюдение", "CCTVListPage"),
                ("Голосования", "PollsListPage"), ("Газета", "MediaListPage"), ("Приборы учета", "MetersPage") })
            {
                Do(phone, "tap " + ListItem(Screen, tile));
                Assert.Contains($"({page})", Screen);
                Do(phone, "back");
            }
            // The urgent notice is a tap area that leads to the notifications list.
            Do(phone, "tap " + ListItem(Screen, "не будет горячей воды", "tap"));
            Assert.Contains("== Уведомления (NotificationsListPage)", Screen);
        }

        [Fact]
        public void RemovingARealtyDropsItFromTheListAndTheCarousel()
        {
            var phone = Launch();
            SignIn(phone, "0000000000", "123");
            Do(phone, "tab 3");
            // ButtonAfter returns the first button after the realty's label, which is the remove
            // button on that row. The confirmation question then quotes the realty name.
            Do(phone, "tap " + ButtonAfter(Screen, "Тестовая 2, 230"));
            Assert.Contains("Удалить 'Тестовая 2, 230' из списка", Screen);
            Do(phone, "answer Да");
            Assert.Contains("Объект удалён", Screen);
            Do(phone, "answer Ок");
            // Removal must reach both the realties list and the home carousel, so the name is
            // checked as absent on tab 3 and again on tab 1.
            Assert.DoesNotContain("Тестовая 2", Screen);
            Assert.Contains("Примерная 1, 114", Screen);
            Do(phone, "tab 1");
            Assert.DoesNotContain("Тестовая 2", Screen);
            Assert.Contains("Примерная 1, 114", Screen);
        }

        [Fact]
        public void ARealtyTheServerRefusesToRemoveStaysInTheList()
        {
            var phone = Launch();
            SignIn(phone, "0000000000", "123");
            // 17833 is the id of "Тестовая 2, 230". Locking it makes the server refuse the delete,
            // and the app must then keep the realty on both tabs.
            Server.State.LockRealty("17833");
            Do(phone, "tab 3");
            // Do accepts several commands and runs them in order: here the tap, then the
            // confirming answer.
            Do(phone, "tap " + ButtonAfter(Screen, "Тестовая 2, 230"), "answer Да");
            Assert.Contains("Объект нельзя удалить", Screen);
            Do(phone, "answer Ок");
            Assert.Contains("Тестовая 2, 230", Screen);
            Do(phone, "tab 1");
            Assert.Contains("Тестовая 2, 230", Screen);
        }

        [Fact]
        public void AddingNeedsAnAddressFromTheSuggestionsAndAMatchingAccount()
        {
            var phone = SignedIn(out var number);
            Tap(phone, "Добавить недвижимость");
            // The street is typed but no suggestion is picked, so the submit button stays disabled
            // even with the flat and account filled.
            Type(phone, "Улица и номер дома", "Тестовая 2");
            // The flat and account entries are located by their quoted placeholder text.
            Type(phone, "\"0000\"", "230");
            Type(phone, "\"00000000\"", "10000002");
            Assert.Contains("Добавить объект (disabled)", Screen);

            // Account 10000001 goes with flat 114 on the other street, so pairing it with flat 230
            // is refused and nothing is stored on the user.
            AddRealty(phone, "Тестовая", "ул. Тестовая, д. 2", "230", "10000001");
            Assert.Contains("Лицевой счёт 10000001 не относится к помещению 230", Screen);
            Do(phone, "answer Ок");
            Assert.Contains("(RealtyAddPage)", Screen);
            Assert.Empty(Server.State.FindUser("+7" + number).Realties);
            // Editing the street after a valid pick invalidates the address again and disables the
            // button.
            Type(phone, "Улица и номер дома", "Примерная 1");
            Assert.Contains("Добавить объект (disabled)", Screen);
        }

        /// <summary>The number of the list item (or tap area) whose lines hold the text.</summary>
        static int ListItem(string screen, string text, string kind = "item")
        {
            // -1 means no matching element has been seen yet, so text above the first one never
            // matches.
            int current = -1;
            foreach (var line in screen.Split('\n'))
            {
                // A line such as "[3] item:" starts an element and records its number. Every
                // following line that lacks this prefix belongs to that element, including
                // numbered lines of other kinds. Example: "[3] item:" followed by "  Примерная 1,
                // 114" returns 3 for that text.
                var m = Regex.Match(line, @"^\s*\[(\d+)\] " + kind + ":");
                if (m.Success) current = int.Parse(m.Groups[1].Value);
                else if (current >= 0 && line.Contains(text)) return current;
            }
            // The whole screen goes into the failure message, so the rendered text can be
            // inspected.
            throw new Xunit.Sdk.XunitException($"no {kind} with \"{text}\" on the screen:\n{screen}");
        }

        /// <summary>The number of the first button below the line that holds the text.</summary>
        static int ButtonAfter(string screen, string text)
        {
            // The lazy [\s\S]*? crosses line breaks but stops at the nearest button after the
            // first occurrence of the text. Regex.Escape keeps commas and quotes in the label
            // literal.
            var m = Regex.Match(screen, Regex.Escape(text) + @"[\s\S]*?\[(\d+)\] button");
            if (!m.Success) throw new Xunit.Sdk.XunitException($"no button after \"{text}\" on the screen:\n{screen}");
            return int.Parse(m.Groups[1].Value);
        }
    }
}
