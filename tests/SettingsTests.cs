/*
 * Drives the app on a scripted phone to check the settings tab, the PIN gate shown at launch with
 * its fingerprint and logout paths, the organisation contacts and the login help pages. Each test
 * asserts on the rendered Screen text, and the settings tests also check the server's user record
 * while holding Server.State.Sync. Most tests start from NewUserSettings or PinSetAndRestarted,
 * then quit and relaunch on the same DataFolder so that what was saved is read back on the next
 * start. Launch takes optional pairs that set device behaviour such as the fingerprint result or
 * night mode.
 */
using System.Linq;
using Welnolin.Tests.Harness;
using Xunit;
using Phone = PhoneStandIn.Phone;

namespace Welnolin.Tests
{
    /// <summary>The settings tab (PIN, theme, language, notification rules, push, e-mail), the PIN gate at
    /// start with its fingerprint and logout, the organisation's contacts and the login's help pages.</summary>
    public class SettingsTests : AppTest
    {
        /// <summary>Taps the PIN pad's digits.</summary>
        string Pin(Phone phone, string pin)
        {
            // Each character becomes one tap on the pad button with that label, so the string may
            // hold only the pad's digits. The returned Screen lets a caller assert on the page
            // reached after the last digit.
            foreach (var digit in pin) Tap(phone, "button: " + digit);
            return Screen;
        }

        /// <summary>The switch under the label.</summary>
        string Toggle(Phone phone, string label) => Do(phone, "toggle " + Item(Screen, label, "switch"));

        /// <summary>A new user on the settings tab.</summary>
        Phone NewUserSettings(out string number)
        {
            // SignedIn gives a new signed-in user and its number, and tab 4 then shows
            // SettingsPage.
            var phone = SignedIn(out number);
            Do(phone, "tab 4");
            return phone;
        }

        /// <summary>A new user who set the PIN 1234 and restarted the app: the PIN page asks for it.</summary>
        Phone PinSetAndRestarted(params (string, string)[] settings)
        {
            var phone = NewUserSettings(out _);
            // Turning the switch on opens the PIN page, which takes the code twice. The return to
            // SettingsPage shows that the two matching entries were accepted.
            Toggle(phone, "PIN код");
            Pin(phone, "1234");
            Pin(phone, "1234");
            Assert.Contains("(SettingsPage)", Screen);
            // The relaunch on the same DataFolder must pass through the PIN gate. The settings
            // pairs go to this launch only, so a test can set device behaviour for it.
            Do(phone, "quit");
            phone = Launch(DataFolder, settings);
            return phone;
        }

        [Fact]
        public void NewUserSetsPinAndAfterRestartGetsInWithItNotWithAWrongOne()
        {
            var phone = PinSetAndRestarted();
            Assert.Contains("== (EnterPinCodePage)", Screen);
            Assert.Contains("Введите PIN код приложения", Screen);
            // A wrong code keeps EnterPinCodePage and shows the error, and the two-second wait
            // comes before the right code is entered.
            Pin(phone, "1111");
            Assert.Contains("== (EnterPinCodePage)", Screen);
            Assert.Contains("Неверный PIN код. Повторите попытку", Screen);
            Do(phone, "wait 2");
            Pin(phone, "1234");
            Assert.Contains("(LiMainPage)", Screen);
            Assert.Contains("tabs: >1 Главная", Screen);
        }

        [Fact]
        public void PinEntriesThatDifferSetNoPin()
        {
            var phone = NewUserSettings(out _);
            Toggle(phone, "PIN код");
            Assert.Contains("Установите новый PIN код приложения", Screen);
            // After the first four digits the page asks for a repeat. The mismatched second entry
            // must leave no PIN, which the later relaunch without EnterPinCodePage proves.
            Assert.Contains("Повторите новый PIN код для продолжения", Pin(phone, "1234"));
            Assert.Contains("Введенные PIN коды не совпадают", Pin(phone, "4321"));
            Do(phone, "quit");
            Launch(DataFolder);
            Assert.DoesNotContain("EnterPinCodePage", Screen);
            Assert.Contains("(LiMainPage)", Screen);
        }

        [Fact]
        public void TurningThePinOffAsksAndOnlyYesRemovesIt()
        {
            var phone = PinSetAndRestarted();
            Pin(phone, "1234");
            Do(phone, "tab 4");
            Toggle(phone, "PIN код");
            Assert.Contains("PIN код будет удален", Screen);
            Do(phone, "answer Нет");
            // Searching from the label's position checks the switch that follows that label rather
            // than an earlier one on the screen. Answering Нет must leave it on.
            Assert.Contains("switch: on", Screen.Substring(Screen.IndexOf("PIN код")));
            Do(phone, "quit");
            phone = Launch(DataFolder);
            Assert.Contains("(EnterPinCodePage)", Screen);
            Pin(phone, "1234");
            Do(phone, "tab 4");
            Toggle(phone, "PIN код");
            // Do runs its commands in order, so the Да answer removes the PIN before quit, and the
            // next launch goes straight to the main page.
            Do(phone, "answer Да", "quit");
            Launch(DataFolder);
            Assert.DoesNotContain("EnterPinCodePage", Screen);
            Assert.Contains("(LiMainPage)", Screen);
        }

        [Fact]
        public void LogoutFromThePinPageSignsOutAndForgetsTheSession()
        {
            var phone = PinSetAndRestarted();
            Tap(phone, "Не получается войти?");
            Do(phone, "answer Отмена");
            Assert.Contains("== (EnterPinCodePage)", Screen);
            Tap(phone, "Не получается войти?");
            Do(phone, "answer Да");
            Assert.Contains("== (EnteringPhonePage)", Screen);
            // "back" ends the app at once, with no sleep to save the properties
            Do(phone, "back");
            // Even after that abrupt end the relaunch shows phone entry, not the PIN page, so the
            // logout had already dropped the session.
            Launch(DataFolder);
            Assert.DoesNotContain("EnterPinCodePage", Screen);
            Assert.Contains("== (EnteringPhonePage)", Screen);
        }

        [Fact]
        public void FingerprintOpensTheAppOnlyWhenTheSensorKnowsTheFinger()
        {
            // When the fingerprint result is ok, the launch skips the PIN page; when it is fail,
            // the PIN page stays.
            var phone = PinSetAndRestarted(("DEVICE_FINGERPRINT", "ok"));
            Assert.Contains("== Городской портал (LiMainPage)", Screen);
            Do(phone, "quit");
            Launch(DataFolder, ("DEVICE_FINGERPRINT", "fail"));
            Assert.Contains("== (EnterPinCodePage)", Screen);
        }

        [Fact]
        public void ThemeSwitchAppliesAtOnceAndAutoFollowsTheNightMode()
        {
            var phone = NewUserSettings(out _);
            Assert.Contains("Автовыбор (ОС)", Screen);
            // Index 2 applies dark at once and index 0 applies light, read from the bracketed tag
            // after the page title.
            Assert.Contains("== Настройки (SettingsPage) == [dark]", Do(phone, "pick 3 2"));
            Assert.Contains("[light]", Do(phone, "pick 3 0"));
            Do(phone, "quit");
            // Index 0, chosen before quit, gave light without night mode and gives dark with it,
            // so that choice follows the device. Index 1 then forces light.
            phone = Launch(DataFolder, ("DEVICE_NIGHT_MODE", "yes"));
            Assert.Contains("(LiMainPage) == [dark]", Screen);
            Do(phone, "tab 4", "pick 3 1");
            Assert.Contains("(SettingsPage) == [light]", Screen);
        }

        [Fact]
        public void LanguageSwitchRestartsTheAppInEnglishAndKeepsIt()
        {
            var phone = NewUserSettings(out _);
            // Index 0 of this picker asks to confirm English. After Да the tabs come back in
            // English, and the relaunch shows that the choice was kept and the picker reads
            // English.
            Do(phone, "pick 4 0");
            Assert.Contains("Подтвердите смену языка на English", Screen);
            Do(phone, "answer Да");
            Assert.Contains("tabs: >1 Main | 2 Notifications", Screen);
            Do(phone, "quit");
            phone = Launch(DataFolder);
            Assert.Contains("tabs: >1 Main | 2 Notifications", Screen);
            Assert.Contains("== Settings (SettingsPage)", Do(phone, "tab 4"));
            Assert.Contains("picker \"\": English", Screen);
        }

        [Fact]
        public void NotificationRuleAndPushSwitchStaySoAfterRestart()
        {
            var phone = NewUserSettings(out var number);
            // A new user starts unsubscribed from this rule. After Сохранить, the rule is read
            // from the server's copy of the user.
            Assert.Contains("switch: off", Screen.Substring(Screen.IndexOf("Новые опросы")));
            Toggle(phone, "Новые опросы");
            Toggle(phone, "Push-уведомления");
            Tap(phone, "Сохранить");
            Assert.Contains("Настройки сохранены", Screen);
            // The server state is read while holding its Sync lock.
            lock (Server.State.Sync)
                Assert.True(Server.State.FindUser("+7" + number).Rules.Single(r => r.Description == "Новые опросы").Subscribed);
            Do(phone, "answer Закрыть", "quit");
            phone = Launch(DataFolder);
            Do(phone, "tab 4");
            // One toggle of push before saving leaves it off after the relaunch, so it started on.
            // The rule stays subscribed.
            Assert.Contains("switch: on", Screen.Substring(Screen.IndexOf("Новые опросы")));
            Assert.Contains("switch: off", Screen.Substring(Screen.IndexOf("Push-уведомления")));
        }

        [Fact]
        public void EmailConfirmationGoesOnlyToAValidAddress()
        {
            var phone = NewUserSettings(out var number);
            // The text no-address keeps the confirm button disabled. A valid address enables it,
            // which shows as the label ending at the newline with no disabled mark.
            Type(phone, "Email", "no-address");
            Assert.Contains("button: Подтвердить email (disabled)", Screen);
            Type(phone, "Email", "tenant@mail.example");
            Assert.Contains("button: Подтвердить email\n", Screen);
            Tap(phone, "Подтвердить email");
            Do(phone, "answer Да");
            Assert.Contains("Письмо для подтверждения отправлено на tenant@mail.example", Screen);
            // The address is stored but still unconfirmed until the letter's token link is
            // fetched.
            lock (Server.State.Sync)
            {
                var user = Server.State.FindUser("+7" + number);
                Assert.Equal("tenant@mail.example", user.Email);
                Assert.False(user.EmailChecked);
            }
            // the letter's link confirms the address; the reopened settings have nothing to confirm
            var link = $"{Server.Url}/confirmEmail?token={Server.State.EmailToken("tenant@mail.example")}";
            Assert.Contains("Адрес подтверждён", new System.Net.Http.HttpClient().GetStringAsync(link).Result);
            Do(phone, "answer Закрыть", "tab 1", "tab 4");
            Assert.Contains("button: Подтвердить email (disabled)", Screen);
        }

        [Fact]
        public void ContactsFromTheHomeToolbarDialAndShare()
        {
            var phone = SignedIn(out _);
            // tap 1 is the home toolbar's first item and opens the contacts. Tapping a formatted
            // number opens a tel link without its spaces, brackets and dashes.
            Do(phone, "tap 1");
            Assert.Contains("(OrganizationContactsPage)", Screen);
            Assert.Contains("Диспетчерская служба", Screen);
            Tap(phone, "+7 (495) 000-01-03");
            Assert.Contains("opened: tel:+74950000103", Screen);
            Tap(phone, "Отправить ссылку");
            Assert.Contains("opened: share:Я пользуюсь приложением", Screen);
        }

        [Fact]
        public void HelpPagesOfTheLoginDialMailAndClose()
        {
            // A bare Launch starts on phone entry. Its help page opens tel and mailto links, and
            // the close icon returns to phone entry.
            var phone = Launch();
            Tap(phone, "Не получается войти?");
            Assert.Contains("(EnterPhoneHelp)", Screen);
            Tap(phone, "8 (800) 000-00-00");
            Assert.Contains("opened: tel:+78000000000", Screen);
            Tap(phone, "support@company.example");
            Assert.Contains("opened: mailto:support@company.example?subject=", Screen);
            Tap(phone, "(icon:close)");
            Assert.Contains("== (EnteringPhonePage)", Screen);

            // The number 0000000000 leads to a password page whose help is SignInHelp. Closing it
            // and going back returns to phone entry for the next step.
            Type(phone, "Телефон", "0000000000");
            Tap(phone, "Далее");
            Type(phone, "entry \"Пароль\"", "999");
            Tap(phone, "Войти");
            Tap(phone, "Не получается войти?");
            Assert.Contains("(SignInHelp)", Screen);
            Tap(phone, "8 (800) 555-01-23");
            Assert.Contains("opened: tel:+78005550123", Screen);
            Tap(phone, "(icon:close)");
            Do(phone, "back");

            // A fresh number from NewPhoneNumber leads to the registration page instead, whose
            // help is RegistrationHelp.
            Type(phone, "Телефон", NewPhoneNumber());
            Tap(phone, "Далее");
            Tap(phone, "Не получается войти?");
            Assert.Contains("(RegistrationHelp)", Screen);
            Tap(phone, "support@helpdesk.example");
            Assert.Contains("opened: mailto:support@helpdesk.example", Screen);
        }

        [Fact]
        public void InfoButtonShowsTheAppsMessage()
        {
            var phone = Launch();
            SignIn(phone, "0000000000", "123");
            // On Обращения, the first toolbar button shows the app's message.
            TapItem(phone, "Обращения");
            Do(phone, "tap 1");
            Assert.Contains("Задавайте вопросы специалистам УК и отправляйте документы", Screen);
        }
    }
}
