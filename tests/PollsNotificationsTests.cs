/*
 * Tests polls and notifications on a simulated phone, checking both the screens and Server.State.
 * NewUser registers a fresh user and keeps the matching server-side User in a field. Unread uses
 * that field to count the notices the server holds as unread, for comparison with the count on the
 * notifications tab. The helpers take element numbers from the screen dump, either after a label
 * or from the tab bar line. The update-reminder test sets an environment variable and clears it
 * again in a finally block.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using PortalStandIn;
using Welnolin.Tests.Harness;
using Xunit;
using Phone = PhoneStandIn.Phone;

namespace Welnolin.Tests
{
    public class PollsNotificationsTests : AppTest
    {
        /// <summary>
        /// Set by NewUser; Unread and the vote check read it, so each test must call NewUser first.
        /// </summary>
        User user;

        /// <summary>A newly registered user signed in on a new phone, with the realties given (9392 has polls on);
        /// ends on the home tab.</summary>
        Phone NewUser(params string[] realties)
        {
            // The server looks users up by the number with a +7 prefix.
            var phone = SignedIn(out var number, realties);
            user = Server.State.FindUser("+7" + number);
            return phone;
        }

        /// <summary>
        /// Returns -1 for lines without a leading bracketed number, so After can filter them out.
        /// </summary>
        static int NumberOf(string line) { var m = Regex.Match(line, @"^\s*\[(\d+)\]"); return m.Success ? int.Parse(m.Groups[1].Value) : -1; }

        /// <summary>The numbers of the elements after the line that holds the label.</summary>
        int[] After(string label) =>
            Screen.Split('\n').SkipWhile(l => !l.Contains(label)).Select(NumberOf).Where(n => n > 0).ToArray();

        /// <summary>
        /// Only the tab bar line, so assertions on the unread count and the (!) accent cannot match
        /// text elsewhere on the screen.
        /// </summary>
        string Tabs => Regex.Match(Screen, "tabs: .*").Value;

        /// <summary>
        /// The unread count as the server sees it: the user's notices whose ids are not in
        /// ReadNotifications.
        /// </summary>
        int Unread => Server.State.NoticesOf(user).Count(n => !user.ReadNotifications.Contains(n.Id));

        /// <summary>From the notifications tab: opens "Новый опрос" and follows its action to the poll it names.</summary>
        string OpenPollFromNotification(Phone phone)
        {
            Do(phone, "tab 2");
            TapItem(phone, "Новый опрос");
            return Tap(phone, "Перейти к голосованию");
        }

        [Fact]
        public void NewUserVotesAndSeesTheVoteInTheStatistics()
        {
            var phone = NewUser("9392");
            TapItem(phone, "Голосования");
            TapItem(phone, "Благоустройство двора");
            TapItem(phone, "Парковку");
            // Picks the fourth numbered element at or after the rating question.
            Do(phone, "tap " + After("Оцените уборку двора")[3]);
            Do(phone, $"type {After("Ваши предложения")[0]} Больше деревьев");
            Tap(phone, "Проголосовать");
            Assert.Contains("Информация успешно отправлена", Screen);
            Do(phone, "answer Закрыть");
            Assert.Contains("(PollsListPage)", Screen);
            Assert.Contains("Ваш голос учтён", Screen);

            TapItem(phone, "Благоустройство двора");
            Assert.Contains("(PollStatisticsViewPage)", Screen);
            // three neighbours voted before: none for the parking, average cleaning 4 of 5
            Assert.Matches(@"Парковку\s*\n\s*25%\s*\n\s*1\s*\n", Screen);
            Assert.Matches(@"Средняя оценка\s*\n\s*4\s*\n", Screen);
            Assert.Contains("Ваш ответ: Больше деревьев", Screen);
        }

        [Fact]
        public void OpeningAnUnreadNotificationLowersTheCountOnTheTab()
        {
            var phone = NewUser();
            var unread = Unread;
            // The tab label carries both the unread count and the (!) accent. Opening one notice
            // must lower the displayed count and the server count by one.
            Assert.Contains($"2 Уведомления ({unread}) (!) |", Tabs);
            Do(phone, "tab 2");
            TapItem(phone, "Новый опрос");
            Assert.Contains("(NotificationViewPage)", Screen);
            Do(phone, "back");
            Assert.Contains($"2 Уведомления ({unread - 1}) (!) |", Tabs);
            Assert.Equal(unread - 1, Unread);
        }

        [Fact]
        public void NotificationActionOpensThePollItNames()
        {
            var phone = NewUser();
            OpenPollFromNotification(phone);
            Assert.Contains("== Голосования (PollViewPage)", Screen);
            Assert.Contains("Благоустройство двора", Screen);
            Assert.Contains("Выберите, что появится во дворе в следующем году.", Screen);
            Assert.Contains("button: Проголосовать", Screen);
        }

        [Fact]
        public void MeterNotificationsOpenTheReadingsAndTheMetersOfTheRealtyTheyName()
        {
            // 17833 comes first, so it is the selected realty; the meter notification names 9392
            var phone = NewUser("17833", "9392");
            Do(phone, "tab 2");
            TapItem(phone, "Передайте показания");
            Tap(phone, "Передать показания");
            Assert.Contains("== Показания (TransferMeters)", Screen);
            // Two back steps return to the notifications list so the second meter notice can be
            // opened.
            Do(phone, "back", "back");
            TapItem(phone, "История показаний");
            Tap(phone, "К приборам учета");
            Assert.Contains("== Приборы учета (MetersPage)", Screen);
            // The current realty on the meters page must be Примерная 1, 114, named by the
            // notification, not the selected 17833.
            Assert.Matches(@"item: \(current\)\n\s*Примерная 1, 114\n", Screen);
        }

        [Fact]
        public void MarkingAllReadTakesTheCountAndTheAccentOffTheTab()
        {
            var phone = NewUser();
            Do(phone, "tab 2");
            Assert.Contains("(!)", Tabs);
            // The mark-all control is found by its text.
            Do(phone, "tap " + Regex.Match(Screen, @"\[(\d+)\] Mark all as Read").Groups[1].Value);
            Assert.Contains("2 Уведомления |", Tabs);
            Assert.DoesNotContain("(!)", Tabs);
            Assert.Equal(0, Unread);
        }

        [Fact]
        public void VoteWithoutACompulsoryAnswerIsRefusedAndNotStored()
        {
            var phone = NewUser();
            OpenPollFromNotification(phone);
            Tap(phone, "Проголосовать");
            Assert.Contains("укажите ответ на обязательный вопрос", Screen);
            Do(phone, "answer Закрыть");
            Assert.Contains("(PollViewPage)", Screen);
            // Poll answers are keyed by user id, so a refused vote must add no key for this user.
            Assert.DoesNotContain(user.Id, Server.State.Polls.Single(p => p.Id == 1).Answers.Keys);
        }

        [Fact]
        public void PollWithResultsAfterClosingShowsTheOwnAnswerInsteadOfStatistics()
        {
            var phone = NewUser("9392");
            TapItem(phone, "Голосования");
            TapItem(phone, "Капитальный ремонт кровли");
            TapItem(phone, "Против");
            Tap(phone, "Проголосовать");
            Do(phone, "answer Закрыть");
            TapItem(phone, "Капитальный ремонт кровли");
            Assert.Contains("(PollViewPage)", Screen);
            Assert.Contains("Против", Screen);
            // After the vote, this poll reopens as the poll view with the chosen answer and no
            // vote button, rather than as statistics.
            Assert.DoesNotContain("button: Проголосовать", Screen);
        }

        [Fact]
        public void AppUpdateReminderComesFirstAndPushesNoNotificationOutOfThePages()
        {
            // The server's Android version is newer than the device's 1.0.5, which is expected to
            // produce an update reminder.
            Server.State.Organization.AndroidVersion = "1.0.9";
            // Eight extra notices dated 21 to 28 days back make the list long enough that
            // "Загрузить еще" is needed.
            for (int i = 1; i <= 8; i++)
                Server.State.Notifications.Add(new Notice { Id = "95" + i, Title = "Сообщение " + i, Text = "Текст " + i, HtmlText = "Текст " + i, Icon = "f0e0", StartDate = DateTime.Now.AddDays(-20 - i) });
            Environment.SetEnvironmentVariable("DEVICE_APP_VERSION", "1.0.5");
            try
            {
                var phone = NewUser();
                Do(phone, "tab 2");
                // The reminder must be among the three lines after the first item line.
                var first = Screen.Split('\n').SkipWhile(l => !l.Contains("] item:")).Skip(1).Take(3);
                Assert.Contains(first, l => l.Contains("Доступно обновление приложения"));
                Tap(phone, "Загрузить еще");
                // After loading more, every server notice and the reminder must each appear
                // exactly once, so the reminder neither repeats nor displaces a notice.
                var titles = Server.State.NoticesOf(user).Select(n => n.Title).Append("Доступно обновление приложения");
                foreach (var title in titles)
                    Assert.Single(Regex.Matches(Screen, "\n\\s*" + Regex.Escape(title) + "\\s*\n"));
            }
            finally { Environment.SetEnvironmentVariable("DEVICE_APP_VERSION", null); }
        }

        [Fact]
        public void LinkInANotificationOpensInTheBrowser()
        {
            var phone = NewUser();
            Do(phone, "tab 2");
            TapItem(phone, "Новости дома");
            // The link in the notice body is its own numbered element, and tapping it must report
            // the URL as opened.
            Do(phone, "tap " + Regex.Match(Screen, @"\[(\d+)\] link: отчёт управляющей компании").Groups[1].Value);
            Assert.Contains($"opened: {Server.Url}/news/2", Screen);
        }
    }
}
