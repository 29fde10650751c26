/*
 * Account tests, each on a phone launched against the in-process portal server. They drive the app
 * through the AppTest helpers (Launch, Type, Tap, Do) and check both the printed screen and the
 * server's state. Each helper call replaces Screen, and the next Tap or Type finds its element
 * number in that new screen, so the steps must run in order. Relaunching with the same DataFolder
 * restarts the app on the same phone, which is how the tests check what survives a restart.
 */
using Welnolin.Tests.Harness;
using Xunit;

namespace Welnolin.Tests
{
    /// <summary>The account jobs: register, sign in, recover the password, sign out, the session across
    /// starts, an expired token and the maintenance blocker.</summary>
    public class AccountTests : AppTest
    {
        /// <summary>
        /// Page headings as they appear in the printed screen; tests match them with Contains, so
        /// any screen that holds the text passes.
        /// </summary>
        const string Home = "== Городской портал (LiMainPage)";
        const string PhoneEntry = "== (EnteringPhonePage)";

        [Fact]
        public void RegistrationEndsOnPhoneEntryWithTheNumberAndTheUserCanSignIn()
        {
            var phone = Launch();
            var number = NewPhoneNumber();
            Register(phone, number, "secret1");
            // Register ends on the phone-entry page with the number still in the entry, and the
            // server keeps the user under "+7" plus the ten digits.
            Assert.Contains(PhoneEntry, Screen);
            Assert.Contains($"entry \"Телефон\": {number}", Screen);
            Assert.NotNull(Server.State.FindUser("+7" + number));

            SignIn(phone, number, "secret1");
            Assert.Contains(Home, Screen);
        }

        [Fact]
        public void RegisteredPhoneAsksForThePasswordAndOpensTheHomeTab()
        {
            var phone = Launch();
            // 0000000000 is the seeded user, whose password is "123" and whose realty is Примерная
            // 1, 114, so the home tab must show that address.
            Type(phone, "Телефон", "0000000000");
            Tap(phone, "Далее");
            Assert.Contains("== (SingInPage)", Screen);
            Type(phone, "entry \"Пароль\"", "123");
            Tap(phone, "Войти");
            Assert.Contains(Home, Screen);
            Assert.Contains("tabs: >1 Главная", Screen);
            Assert.Contains("Примерная 1, 114", Screen);
        }

        [Fact]
        public void WrongPasswordShowsTheAppsMessageAndStaysOnSignIn()
        {
            var phone = Launch();
            SignIn(phone, "0000000000", "wrong1");
            Assert.Contains("== (SingInPage)", Screen);
            Assert.Contains("Неправильный пароль или логин", Screen);
        }

        [Fact]
        public void RecoveryWithTheSmsCodeSetsANewPasswordToSignInWith()
        {
            var phone = Launch();
            // A wrong password is used only to reach the sign-in page, where the recovery link is.
            SignIn(phone, "0000000000", "forgot");
            Tap(phone, "Восстановить пароль");
            // A fresh number is not registered, so the server refuses to send a code and the page
            // shows its message.
            Type(phone, "Телефон", NewPhoneNumber());
            Tap(phone, "Отправить код подтверждения");
            Assert.Contains("Номер телефона не зарегистрирован", Screen);
            Tap(phone, "(icon:back)");
            Assert.Contains("== (SingInPage)", Screen);
            Tap(phone, "Восстановить пароль");
            // No number is typed on this second visit, so the page must already hold 0000000000;
            // the code is read from the server for +70000000000.
            Tap(phone, "Отправить код подтверждения");
            Type(phone, "Код", Server.State.LastCode("+70000000000"));
            Tap(phone, "Подтвердить номер");
            Type(phone, "Новый пароль", "newpass1");
            Tap(phone, "Изменить пароль");
            Assert.Contains("Пароль успешно изменён", Screen);
            Tap(phone, "Войти");
            Assert.Contains($"entry \"Телефон\": 0000000000", Screen);

            // After the change, the old password "123" is refused. Going back returns to phone
            // entry, where SignIn starts from.
            SignIn(phone, "0000000000", "123");
            Assert.Contains("Неправильный пароль или логин", Screen);
            Do(phone, "back");
            SignIn(phone, "0000000000", "newpass1");
            Assert.Contains(Home, Screen);
        }

        [Fact]
        public void SignOutShowsTheLoginAndTheNextStartToo()
        {
            var phone = SignedIn(out _);
            Do(phone, "tab 4");
            Tap(phone, "Выйти");
            Do(phone, "answer Да");
            Assert.Contains(PhoneEntry, Screen);
            // Signing out must also drop the token on the server; the relaunch on the same data
            // folder shows that no session was kept on the phone.
            Assert.Empty(Server.State.Tokens);

            Launch(DataFolder);
            Assert.Contains(PhoneEntry, Screen);
        }

        [Fact]
        public void TheSessionIsRestoredAtTheNextStartWithoutThePassword()
        {
            SignedIn(out var number);
            Launch(DataFolder);
            Assert.Contains(Home, Screen);
            Assert.DoesNotContain(PhoneEntry, Screen);
            Assert.Contains("Добро пожаловать!", Screen);
        }

        [Fact]
        public void ATokenTheServerNoLongerKnowsBringsBackTheLogin()
        {
            var phone = SignedIn(out _);
            // The server runs on other threads, so its token list is changed only under Sync.
            // Clearing it makes the app's next request, from tab 3, fail as an unknown token.
            lock (Server.State.Sync) Server.State.Tokens.Clear();
            Do(phone, "tab 3");
            Assert.Contains(PhoneEntry, Screen);
        }

        [Fact]
        public void MaintenanceShowsTheServersMessageUntilTheServerWorksAgain()
        {
            var phone = SignedIn(out _);
            // With false and the two messages, the server answers with maintenance; the app must
            // show the Russian text and block.
            Server.State.SetMaintenance(false, "Технические работы до 18:00", "Maintenance until 6 pm");
            Do(phone, "tab 3");
            Assert.Contains("== (BlockingIssuePage)", Screen);
            Assert.Contains("Технические работы до 18:00", Screen);

            Tap(phone, "Закрыть приложение");
            Assert.True(phone.Ended);
            Launch(DataFolder);
            Assert.Contains("Технические работы до 18:00", Screen);

            // Only after SetMaintenance(true) does a restart reach the home tab again.
            Server.State.SetMaintenance(true);
            Launch(DataFolder);
            Assert.Contains(Home, Screen);
            Assert.DoesNotContain("BlockingIssuePage", Screen);
        }

        [Fact]
        public void ACodeThatCannotBeSentIsReportedAndAWrongCodeIsRefused()
        {
            var phone = Launch();
            var number = NewPhoneNumber();
            // Requests to this route fail while it is listed, so registration cannot send a code:
            // an error text, an empty disabled code entry and an alert.
            lock (Server.State.Sync) Server.State.Unreachable.Add("/sendConfirmationCode");
            Type(phone, "Телефон", number);
            Tap(phone, "Далее");
            Type(phone, "Введите пароль", "secret1");
            Tap(phone, "Зарегистрироваться");
            Assert.Contains("Произошла ошибка", Screen);
            Assert.DoesNotContain("был отправлен", Screen);
            Assert.Contains("entry \"Код\":  (disabled)", Screen);
            Assert.Contains("-- alert: Ошибка при получении данных", Screen);
            Do(phone, "answer OK");

            lock (Server.State.Sync) Server.State.Unreachable.Clear();
            Do(phone, "back");
            Tap(phone, "Зарегистрироваться");
            Assert.Contains($"Код подтверждения был отправлен на номер +7{number}", Screen);
            // The wrong code only has to differ from the real one: if the last code is 1111, 2222
            // is typed, otherwise 1111.
            var wrong = Server.State.LastCode("+7" + number) == "1111" ? "2222" : "1111";
            Type(phone, "Код", wrong);
            Tap(phone, "Подтвердить номер");
            Assert.Contains("== (ConfirmPhonePage)", Screen);
            // No user exists on the server until a code is confirmed.
            Assert.Null(Server.State.FindUser("+7" + number));
            Assert.Contains("Неправильный код подтверждения", Screen);
        }

        [Fact]
        public void SignOutFromThePinScreenForgetsTheStoredSession()
        {
            var phone = SignedIn(out _);
            Do(phone, "tab 4");
            var lines = Screen.Split('\n');
            // The PIN switch is the line after the "PIN код" label. Number throws unless that line
            // is a switch that is still off.
            var pinSwitch = lines[System.Array.FindIndex(lines, l => l.Trim() == "PIN код") + 1];
            Do(phone, "tap " + Number(pinSwitch, "switch: off"));
            // Eight taps on key 1 are what set up the PIN here; the relaunch must then open the
            // PIN page instead of the home tab.
            for (int i = 0; i < 8; i++) Tap(phone, "button: 1");
            phone = Launch(DataFolder);
            Assert.Contains("== (EnterPinCodePage)", Screen);
            Tap(phone, "Не получается войти?");
            Do(phone, "answer Да");
            Assert.Contains(PhoneEntry, Screen);

            // A second restart proves the stored session was removed, not just left for this run.
            Launch(DataFolder);
            Assert.Contains(PhoneEntry, Screen);
        }
    }
}
