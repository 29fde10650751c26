/*
 * Login screen: the login button trims and validates the entries, shows a busy state, then calls
 * AccountManager.Login. If the account manager reports the user as authorized, the page flags the
 * shell for a refresh and closes itself as a modal. Otherwise the error is shown and the busy
 * state is cleared. Any validation or login message goes into one label. A second button opens
 * registration as a modal page.
 */
using Welnolin.SmartCitySpace.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Views.UserView;

using System.Runtime.CompilerServices;
using System;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {

            InitializeComponent();

            // Starts in the idle state: activity pane hidden and the login button enabled and
            // faded fully in.
            BusyIndicator(false);
        }

        private async void OnLoginButtonClicked(object sender, EventArgs e)
        {
            string username = usernameEntry?.Text?.Trim();
            string password = passwordEntry?.Text?.Trim();
            // Validation has already written any error to the label, so the handler only has to
            // return.
            if (!Validation(username, password)) return;

            await BusyIndicator(true);

            LoginResult p = await AccountManager.Login(username, password, null);

            // Success is read from AccountManager.IsAuthorized rather than from the result, but
            // the result's ErrorMessage is shown in both branches.
            if (!AccountManager.IsAuthorized)
            {
                NotificatinMessage(p.ErrorMessage);
                await BusyIndicator(false);
                return;
            }

            NotificatinMessage(p.ErrorMessage, true);
            AppShell curr = (AppShell)Shell.Current;
            // The cast throws InvalidCastException if the current shell is not an AppShell.
            curr.RealtyRefreshRequired = true;
            await Shell.Current.Navigation.PopModalAsync();

            BusyIndicator(false);

        }

        private async Task BusyIndicator(bool active)
        {
            activityPane.IsVisible = active;
            indicator.IsRunning = active;
            loginButton.IsEnabled = !active;

            // Fades the button out to 0 when busy and back in to 1 when idle, over 333 ms.
            await loginButton.FadeTo(active ? 0 : 1, 333, Easing.CubicInOut);
        }
        /// <summary>
        /// Usernames may contain only ASCII letters, digits, underscore, plus and the at sign.
        /// </summary>
        static readonly char[] UsernameLegalChars = "1234567890_qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM+@".ToCharArray();
        private bool Validation(string username, string password)
        {
            // When both fields are blank, the label is cleared and no error text is shown, but
            // login is still refused.
            if (string.IsNullOrWhiteSpace(username) && string.IsNullOrWhiteSpace(password)) return NotificatinMessage();
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
                return NotificatinMessage(Localization.Text.Get(Localization.TT.VALIDATION_FAILED_ENTER_USERNAME_AND_PASSWORD, Localization.Lan.CURRENT), false);
            if (!username.IsConsistOf(UsernameLegalChars))
                return NotificatinMessage(Localization.Text.Get(Localization.TT.VALIDATION_FAILED_USERNAME_ILEGAL_CHAR, Localization.Lan.CURRENT), false);
            if (password.Length < 1)
                return NotificatinMessage(Localization.Text.Get(Localization.TT.VALIDATION_FAILED_SHORT_PASSWORD, Localization.Lan.CURRENT), false);

            return true;
        }
        private bool NotificatinMessage(string message = "", bool returnValue = false)
        {
            // Blank input writes a single space instead of empty text.
            if (string.IsNullOrWhiteSpace(message)) { messageLabel.Text = " "; }
            else { messageLabel.Text = message; }
            // Passing the result through lets Validation set the message and return in one
            // statement.
            return returnValue;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
        }
        protected override void OnDisappearing()
        {
            //Устанавливаем обратно видимость баров
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Disabling the button until the push completes stops repeated taps from stacking
            // several registration pages.
            if (!RegistrationButton.IsEnabled) return;
            RegistrationButton.IsEnabled = false;

            await Shell.Current.Navigation.PushModalAsync(new RegistrationPage());
            RegistrationButton.IsEnabled = true;
        }
    }
}
