/*
 * Sign-in page that collects a phone number and password, checks both locally, and passes them to
 * AccountManager.Login. On appearing, it fills the phone field from PhoneNumber when that value
 * already has the "+7" prefix. On submit, the phone is checked before the password, and each
 * failure shows a message through SetHint. Only when both checks pass does the spinner run and
 * login start. A successful login clears the page stacks and routes into the shell, while the
 * recovery and back handlers use flags to ignore repeated taps during their awaited navigation.
 */
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Settings;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.UserView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SingInPage : ContentPage
    {
        #region Constructors

        public SingInPage()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        private void EyeButton_Clicked(object sender, EventArgs e)
        {
            PasswordEntry.IsPassword = !PasswordEntry.IsPassword;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A number accepted by SetPhoneNumber lands in the phone field, so focus moves
            // straight to the password.
            if (SetPhoneNumber(PhoneNumber))
            {
                PasswordEntry.Focus();
            }
            else
            {
                PhoneEntry.Focus();
            }
            orgName.Text = ApplicationHostSettings.OrganizationName;
            orgName.IsVisible = ApplicationHostSettings.IsMultiOrganization;
            // The spinner and help button are hidden every time the page appears; SetHint shows
            // the help button again only for an invalid hint.
            ActivityIndicator.IsVisible = false;
            helpButton.IsVisible = false;
        }

        public string PhoneNumber { get; set; }
        string Password { get; set; }
        string OrgAliasOrCode { get; set; }

        public bool SetPhoneNumber(string number)
        {
            // Both the prefix and the pattern must match: "+79001234567" (plus sign and 11 digits)
            // passes and the field gets "9001234567", while a number without "+7" leaves the field
            // untouched and returns false.
            if (!string.IsNullOrWhiteSpace(number) && number.StartsWith("+7") && Regex.Match(number, @"^(\+?[0-9]{8,15})$").Success)
            {
                PhoneEntry.Text = number.Substring(2);
                return true;
            }

            return false;
        }

        private bool ValidatePhoneNumber()
        {
            var number = PhoneEntry.Text.Trim();
            // The prefix is added back here, so "12345" becomes "+712345", which has only six
            // digits and fails the 8–15 digit pattern; PhoneNumber is stored even when invalid.
            PhoneNumber = "+7" + number;
            var isValid = Regex.Match(PhoneNumber, @"^(\+?[0-9]{8,15})$").Success;
            PhoneLoginEntry.SetValid(isValid);
            if (!isValid)
            {
                SetHint(TT.REGISTRATION_PHONE_INVALID.T(), false);
            }

            return isValid;
        }

        private async Task ShowActivity()
        {
            await HintLabel.FadeTo(0, 250);
            ActivityIndicator.IsVisible = true;
            ActivityIndicator.IsRunning = true;
            await ActivityIndicator.FadeTo(1, 250);
        }

        private void HideActivity()
        {
            ActivityIndicator.IsVisible = false;
            ActivityIndicator.IsRunning = false;
            ActivityIndicator.Opacity = 0;
            HintLabel.Opacity = 1;
        }

        private bool ValidatePassword()
        {
            string text = PasswordEntry?.Text;
            // Missing text becomes an empty string, so the length check fails instead of throwing;
            // two characters fail and three pass.
            Password = text ?? "";
            var isValid = Password.Length >= 3;
            PasswordLoginEntry.SetValid(isValid);
            if (!isValid)
            {
                SetHint(TT.LOGIN_PASSWORD_TOO_SHORT.T(), false);
            }

            return isValid;
        }

        void SetHint(string message = "", bool isValid = true)
        {
            HintLabel.Text = message;

            // The hint's look comes from the "Valid" and "Invalid" visual states of HintLabel.
            VisualStateManager.GoToState(HintLabel, isValid ? "Valid" : "Invalid");
            helpButton.IsVisible = !isValid;
        }

        private async void SubmitButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The controls stay disabled for the whole attempt and are re-enabled in the
                // finally block, including after the early returns on a failed check.
                SubmitButton.IsEnabled = false;
                AllFormsStackLayout.IsEnabled = false;
                if (!ValidatePhoneNumber())
                    return;

                if (!ValidatePassword())
                    return;

                await ShowActivity();

                await Login();

                HideActivity();
            }
            finally
            {
                SubmitButton.IsEnabled = true;
                AllFormsStackLayout.IsEnabled = true;
            }
        }

        private async Task Login()
        {
            var loginResult = await AccountManager.Login(PhoneNumber, Password, null);
            // Success is read from AccountManager.IsAuthorized, and the returned result is used
            // only for its ErrorMessage on failure.
            if (!AccountManager.IsAuthorized)
            {
                this.SetHint(loginResult.ErrorMessage, false);
            }
            else
            {
                // All modals are popped and the stack is reset to root before the route change, so
                // the sign-in page is not left beneath the main screen.
                while (Shell.Current.Navigation.ModalStack.Count > 0)
                    await Shell.Current.Navigation.PopModalAsync(false);
                await Shell.Current.Navigation.PopToRootAsync(false);
                await Shell.Current.GoToAsync("//app/realty/main");
                ((AppShell)Shell.Current).RealtyRefreshRequired = true;
            }
        }

        bool IsRecoveryRun { get; set; }

        private async void RecoverPasswordButton_Clicked(object sender, EventArgs e)
        {
            if (IsRecoveryRun)
                return;

            // The flag blocks re-entry while the push is awaited. ValidatePhoneNumber is called to
            // fill PhoneNumber, and its result is ignored, so recovery opens even for an invalid
            // number.
            IsRecoveryRun = true;
            ValidatePhoneNumber();
            await Shell.Current.Navigation.PushModalAsync(
                new RecoveryPasswordPage() { PhoneNumber = this.PhoneNumber });
            IsRecoveryRun = false;
        }

        bool IsBackTapped { get; set; }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (IsBackTapped)
                return;

            IsBackTapped = true;
            // The page removes itself from whichever stack holds it; if neither stack holds it,
            // only the flag changes.
            if (this.Navigation.ModalStack.Contains(this))
            {
                await this.Navigation.PopModalAsync(false);
            }
            else if (this.Navigation.NavigationStack.Contains(this))
                await this.Navigation.PopAsync(false);

            IsBackTapped = false;
        }

        private void PhoneEntry_Completed(object sender, EventArgs e)
        {
            PasswordEntry.Focus();
        }

        private void PasswordEntry_Completed(object sender, EventArgs e)
        {
        }

        private async void helpButton_Clicked(object sender, EventArgs e)
        {
            await this.Navigation.PushModalAsync(new SignInHelp());
        }

        #endregion
    }
}
