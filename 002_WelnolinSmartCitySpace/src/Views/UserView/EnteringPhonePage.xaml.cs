/*
 * Implements the phone-number login screen. The user types the digits after a fixed "+7" country
 * code, plus an organization code when the app serves several organizations. Submitting validates
 * the number, asks a web service whether it is registered, saves the organization to user
 * settings, and opens either the sign-in or the registration modal. The page also offers password
 * recovery, help and a demo login, and pressing the hardware back button quits the app.
 */
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.UserView
{
    /// <summary>
    /// Страница входа в систему
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnteringPhonePage : ContentPage
    {
        /// <summary>
        /// Конструктор основной страницы входа
        /// </summary>
        public EnteringPhonePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Обработка нажатия физической кнопки Назад
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // The app is asked to quit before the base handler runs. Any exception raised while
            // quitting is swallowed inside Close.
            Close();
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Закрыть приложение
        /// </summary>
        protected void Close()
        {
            try
            {
                // On Android, quitting goes through the platform IAndroidMethods service. Other
                // platforms call Application.Current.Quit.
                if (Device.RuntimePlatform == Device.Android)
                    DependencyService.Get<IAndroidMethods>().CloseApp();
                else
                    Application.Current.Quit();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Обработчик перехода на страницу
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Both visibility flags are re-read from settings every time the page appears.
            OrgCodeBlock.IsVisible = ApplicationHostSettings.IsMultiOrganization;
            DemoButton.IsVisible = ApplicationHostSettings.DemoAvailable;
            // Puts a previously stored number back into the entry. SetPhoneNumber ignores a null
            // or blank value.
            SetPhoneNumber(PhoneNumber);
            PhoneEntry.Focus();
        }

        private async Task ShowActivity()
        {
            // The hint fades out before the spinner fades in. HideActivity restores both opacities
            // instantly, without animation.
            await HintLabel.FadeTo(0);
            ActivityIndicator.IsRunning = true;
            await ActivityIndicator.FadeTo(1);
        }

        private void HideActivity()
        {
            ActivityIndicator.IsRunning = false;
            ActivityIndicator.Opacity = 0;
            HintLabel.Opacity = 1;
        }

        private bool ValidatePhoneNumber()
        {
            var phoneText = PhoneEntry.Text.Trim();
            // The entry holds only the digits after the country code, so "+7" is prepended. For
            // example, "9123456789" becomes "+79123456789". PhoneNumber is assigned even when the
            // pattern then fails.
            PhoneNumber = "+7" + phoneText;

            // The pattern allows an optional plus followed by 8 to 15 digits and nothing else.
            // Because "+7" already supplies one digit, the entry must contain 7 to 14 digits.
            var match = Regex.Match(PhoneNumber, "^(\\+?[0-9]{8,15})$");
            PhoneLoginEntry.SetValid(match.Success);
            if (!match.Success)
                SetHint(TT.REGISTRATION_PHONE_INVALID.T(), false);
            return match.Success;
        }

        /// <summary>
        /// Метод отображения текущей подсказки
        /// </summary>
        /// <param name="message">Текст подсказки</param>
        /// <param name="isValid"></param>
        private void SetHint(string message = "", bool isValid = true)
        {
            HintLabel.Text = message;
            VisualStateManager.GoToState(HintLabel, (isValid) ? "Valid" : "Invalid");
        }

        /// <summary>
        /// Номер телефона, с указанием кода страны
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Установить номер телефона
        /// </summary>
        /// <param name="number"></param>
        public void SetPhoneNumber(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                return;

            // The "+7" prefix is stripped so that ValidatePhoneNumber does not add it a second
            // time. For example, "+79123456789" is shown as "9123456789". Numbers with any other
            // prefix leave the entry unchanged.
            if (number.StartsWith("+7") && Regex.Match(number, "^(\\+?[0-9]{8,15})$").Success)
                PhoneEntry.Text = number.Substring(2);
        }

        private async void SubmitButton_Clicked(object sender, EventArgs e)
        {
            // Single-organization builds use the configured alias, while multi-organization builds
            // take the code the user typed.
            var orgCode = ApplicationHostSettings.OrganizationNameAlias;
            if (ApplicationHostSettings.IsMultiOrganization)
                orgCode = OrgCodeEntry.Text;

            if (ValidatePhoneNumber())
            {
                await ShowActivity();
                WebWorkResult result =
                    await DependencyService.Get<WebWork.ICellPhoneWebWork>().IsRegistered(PhoneNumber, orgCode);

                if (result.Success)
                {
                    // Settings are saved on every successful call, before any navigation and
                    // whatever the message token is.
                    Settings.SettingsManager.UserSettings.OrganizationCode = orgCode;
                    Settings.SettingsManager.UserSettings.OrganizationName = result.GetPropertySafe("Name");
                    await Settings.SettingsManager.SaveSettings(true);

                    // A token other than these two opens no page, and the hint is simply cleared.
                    if (result.MessageToken == "REGISTERED")
                    {
                        await Shell.Current.Navigation.PushModalAsync(new SingInPage() {PhoneNumber = PhoneNumber},
                                false);
                    }
                    else if (result.MessageToken == "NOT_REGISTERED")
                    {
                        await Shell.Current.Navigation.PushModalAsync(new RegistrationPage() {PhoneNumber = PhoneNumber},
                                false);
                    }

                    SetHint(string.Empty, true);
                }
                else
                    SetHint(TT.ERROR.T(), false);

                // The spinner is hidden on both the success and error paths. When validation
                // fails, it was never shown.
                HideActivity();
            }
        }

        private void PhoneEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        /// <summary>
        /// Prevents a second recovery page from being pushed while the first push is still pending.
        /// </summary>
        private bool IsRecoveryRun { get; set; }

        private async void RecoverPasswordButton_Clicked(object sender, EventArgs e)
        {
            if (IsRecoveryRun)
                return;

            IsRecoveryRun = true;
            // The result is not checked, so the recovery page always receives the "+7"-prefixed
            // text.
            ValidatePhoneNumber();
            await Shell.Current.Navigation.PushModalAsync(new RecoveryPasswordPage() {PhoneNumber = PhoneNumber});
            IsRecoveryRun = false;
        }

        private async void DemoButton_Clicked(object sender, EventArgs e)
        {
            await DemoLogin();
        }

        private async Task DemoLogin()
        {
            var result = await AccountManager.Demo();
            // Success is judged by AccountManager.IsAuthorized rather than by the returned result.
            // Otherwise the result's error message is shown.
            if (!AccountManager.IsAuthorized)
            {
                SetHint(result.ErrorMessage, false);
                return;
            }

            // Demo sessions store a fixed organization name instead of a server value.
            Settings.SettingsManager.UserSettings.OrganizationName = "Смарт Сити";
            await Settings.SettingsManager.SaveSettings(true);

            var appRootPage = (AppShell) Shell.Current;
            appRootPage.RealtyRefreshRequired = true;
            // Every modal page is popped one at a time, then the navigation stack is popped to its
            // root. Together these land the user on the shell's root page, which
            // RealtyRefreshRequired marks for refresh.
            while (Shell.Current.Navigation.ModalStack.Count > 0)
                await Shell.Current.Navigation.PopModalAsync(false);

            await Shell.Current.Navigation.PopToRootAsync(false);
        }

        private async void helpButton_Clicked(object sender, EventArgs e)
        {
            // Help is pushed on this page's own Navigation rather than on Shell.Current.
            await Navigation.PushModalAsync(new EnterPhoneHelp());
        }
    }
}
