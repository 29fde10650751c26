/*
 * Appeal tests and their helpers. AppealsAreaTest reads the printed screen as numbered lines: it
 * finds an element by the label before it, picks a choice from the picker line under an element,
 * and reads an alert's message before answering it. AppealsTests sends appeals and chat messages
 * with a gallery photo and checks them on the screen and in the server's appeal list. The tests
 * also check refused empty forms and a notification that opens an appeal.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Welnolin.Tests.Harness;
using Xunit;
using Phone = PhoneStandIn.Phone;

namespace Welnolin.Tests
{
    /// <summary>Helpers of the appeals and problem-request tests: the seeded user (realties 9392 "Примерная 1, 114"
    /// and 17833 "Тестовая 2, 230"), elements found by the text of their block or of the label before them.</summary>
    public abstract class AppealsAreaTest : AppTest
    {
        /// <summary>The seeded user (or, with newUser, a new user with the same two realties) signed in on a new
        /// phone with a photo in its gallery; ends on the home tab.</summary>
        protected Phone SeededUserWithPhoto(bool newUser = false)
        {
            // DataFolder is set only by Launch, so the gallery file must be written after the
            // phone starts. The new-user path is already signed in, while the seeded user still
            // has to sign in.
            var phone = newUser ? NewUserWithTwoRealties() : Launch();
            Directory.CreateDirectory(Path.Combine(DataFolder, "gallery"));
            File.WriteAllBytes(Path.Combine(DataFolder, "gallery", "photo.png"), Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            if (!newUser) SignIn(phone, "0000000000", "123");
            return phone;
        }

        static string[] Lines(string screen) => screen.Split('\n');
        /// <summary>
        /// An element's number is the bracketed number at the start of its line, e.g. "  [12]
        /// entry" gives 12; any other line gives -1.
        /// </summary>
        static int NumberOf(string line) { var m = Regex.Match(line, @"^\s*\[(\d+)\]"); return m.Success ? int.Parse(m.Groups[1].Value) : -1; }

        /// <summary>The number of the first element after the line that holds the label.</summary>
        protected int After(string label)
        {
            var lines = Lines(Screen);
            var at = Array.FindIndex(lines, l => l.Trim() == label);
            Assert.True(at >= 0, $"no label \"{label}\" on the screen:\n{Screen}");
            // The label must match a whole trimmed line. The first numbered line after it wins;
            // lines with -1 are passed over, and First throws if there is none.
            return lines.Skip(at + 1).Select(NumberOf).First(n => n > 0);
        }

        /// <summary>Picks the choice with the text in the picker after the label.</summary>
        protected string Pick(Phone phone, string label, string choice)
        {
            var n = After(label);
            // The picker's choices are on the line right after the picker's own line, as "index:
            // text" entries.
            var choices = Lines(Screen).SkipWhile(l => NumberOf(l) != n).Skip(1).First();
            // A choice ends with " |" or the end of the line, so a choice that is a prefix of
            // another does not match. For example, "Тестовая 2, 230" in "0: Примерная 1, 114 | 1:
            // Тестовая 2, 230" gives index 1, then "pick n 1".
            var m = Regex.Match(choices, @"(\d+): " + Regex.Escape(choice) + @"( \||\s*$)");
            Assert.True(m.Success, $"no choice \"{choice}\" in {choices}");
            return Do(phone, $"pick {n} {m.Groups[1].Value}");
        }

        /// <summary>The text of the alert on the screen, after answering it.</summary>
        protected string Alert(Phone phone, string answer = "Закрыть")
        {
            // The message is the line after "-- alert:". It is read before answering, because Do
            // replaces Screen.
            var m = Regex.Match(Screen, @"-- alert: .*\n\s*(.*)\n");
            Assert.True(m.Success, $"no alert on the screen:\n{Screen}");
            Do(phone, "answer " + answer);
            return m.Groups[1].Value.Trim();
        }
    }

    public class AppealsTests : AppealsAreaTest
    {
        string NewAppeal(Phone phone, string realty, string subject, string text)
        {
            TapItem(phone, "Обращения");
            // Element 2 is tapped by its fixed number, so this depends on the appeals page's
            // layout.
            Do(phone, "tap 2");
            Pick(phone, "Объект недвижимости", realty);
            Type(phone, "Введите тему обращения", subject);
            Type(phone, "editor \"Ваше сообщение\"", text);
            // The attach icon uses the photo that SeededUserWithPhoto put in the gallery.
            Tap(phone, "icon:attach");
            return Tap(phone, "Отправить обращение");
        }

        [Fact]
        public void NewAppealWithAPhotoIsListedUnderTheChosenRealtyAndOpens()
        {
            // A new user starts with no appeals, so the new subject is absent from the list until
            // its realty is opened.
            var phone = SeededUserWithPhoto(newUser: true);
            NewAppeal(phone, "Тестовая 2, 230", "Шум", "Шумят соседи");
            Assert.Equal("Обращение успешно отправлено. Спасибо", Alert(phone));
            Assert.Contains("(AppealsListPage)", Screen);
            Assert.DoesNotContain("Шум", Screen);
            TapItem(phone, "Тестовая 2, 230");
            Assert.Contains("Шумят соседи", Screen);
            TapItem(phone, "Шумят соседи");
            Assert.Contains("(AppealViewPage)", Screen);
            Assert.Matches(@"image: http://127\.0\.0\.1:\d+/files/upload/\d+/photo\.png", Screen);
            var appeal = Server.State.Appeals.Single(a => a.Subject == "Шум");
            // 17833 is the realty Тестовая 2, 230 picked above, so the appeal is stored under the
            // chosen realty.
            Assert.Equal("17833", appeal.RealtyId);
        }

        [Fact]
        public void MessageWithAPhotoStaysInTheChatAndTheOperatorsReplyShows()
        {
            var phone = SeededUserWithPhoto();
            TapItem(phone, "Обращения");
            TapItem(phone, "Перерасчёт за отопление");
            Assert.Contains("Ваше обращение передано в расчётный отдел", Screen);
            Tap(phone, "icon:attach");
            Assert.Contains("gallery/photo.png", Screen);
            Type(phone, "Ваше сообщение", "Спасибо, жду");
            Tap(phone, "icon:send");
            // The reply is added on the server for appeal 501; the chat shows it only after the
            // appeal is left and reopened.
            Server.State.AddAppealReply("501", "Перерасчёт сделан");
            Do(phone, "back");
            TapItem(phone, "Перерасчёт за отопление");
            // The photo must be on the line right after the sent text, as an upload served by the
            // in-process server.
            Assert.Matches(@"Спасибо, жду\n\s*\[\d+\] image: http://127\.0\.0\.1:\d+/files/upload/\d+/photo\.png", Screen);
            Assert.Contains("Перерасчёт сделан", Screen);
        }

        [Fact]
        public void EmptySubjectAndMessageAreRefusedWithTheFormsMessage()
        {
            var phone = SeededUserWithPhoto();
            TapItem(phone, "Обращения");
            Do(phone, "tap 2");
            Tap(phone, "Отправить обращение");
            // Both empty fields are refused, each with the form's message.
            Assert.Equal(2, Regex.Matches(Screen, "Пожалуйста, заполните поле").Count);
            Type(phone, "Введите тему обращения", "Тема");
            Tap(phone, "Отправить обращение");
            // With the message still empty, the form stays open, shows no alert and sends nothing
            // to the server.
            Assert.Contains("(NewAppealPage)", Screen);
            Assert.DoesNotContain("-- alert", Screen);
            Assert.DoesNotContain(Server.State.Appeals, a => a.Subject == "Тема");
        }

        [Fact]
        public void TheAppealNotificationOpensTheAppealByItsRoute()
        {
            var phone = SeededUserWithPhoto();
            // The notification opens the appeal view with its first message.
            Do(phone, "tab 2");
            TapItem(phone, "Ответ на обращение");
            Tap(phone, "Перейти к обращению");
            Assert.Contains("(AppealViewPage)", Screen);
            Assert.Contains("Ваше обращение передано в расчётный отдел", Screen);
        }
    }
}
