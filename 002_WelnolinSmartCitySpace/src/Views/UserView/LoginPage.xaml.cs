/*
 * Runs a phone-number sign-in and sign-up page as a small state machine. SubmitButton_Clicked
 * reads the current State, validates the entry for that step, calls ICellPhoneWebWork or
 * AccountManager, and moves on through ChangeState. ChangeState alone assigns State, and it shows,
 * hides, enables and fades the entries, title, hint and submit button for that state. The
 * validators copy the typed values into PhoneNumber, Password and Code, which later steps send to
 * the server. Editing the phone number in any later state sends the page back to the first step
 * and empties the password and code fields.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Welnolin.SmartCitySpace.Controls;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Localization;
using static Welnolin.SmartCitySpace.Localization.Extensions;
using Welnolin.SmartCitySpace.WebWork;
using Welnolin.SmartCitySpace.Auth;

namespace Welnolin.SmartCitySpace.Views.UserView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Obsolete]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Steps of the page flow. StateLabel and UncatchedStateLabel show the member names through
        /// ToString, not the numeric values.
        /// </summary>
        private enum LoginState
        {
            EnteringPhoneNumber = 0,
            AuthEnteringPassword = 10,
            AuthInProgress = 20,
            RegistrationEnteringPassword = 30,
            RegistrationConfirmPhoneNumberEnteringCode = 40,
            RegistrationSendingCode = 50,
            RegistrationConfirmingCode = 60,
            RegistrationResendingCode = 70,
            RegistrationComplete = 80,
            RecoveryPasswordConfirmAction = 90,
            RecoveryPasswordEnteringCode = 100,
            RecoveryPasswordEnteringNewPassword = 110,
            RecoveryPasswordPasswordReset = 120,
            Error = 400
        }

        /// <summary>
        /// Re-entry guard so repeated taps open at most one alert at a time; it is reset only after
        /// the alert is dismissed.
        /// </summary>
        private bool IsPasswordRcovering { get; set; } = false;

        private async void RecoverPasswordTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Ignores the tap while an alert is already pending, or while ChangeState has hidden
            // the recovery label for the current step.
            if (IsPasswordRcovering || !RecoverPasswordLabel.IsVisible) return;

            IsPasswordRcovering = true;

            // Waits 300 ms before the alert is shown.
            await Task.Delay(300);

            await DisplayAlert(string.Empty, "Password recovery", TT.OK.T());

            IsPasswordRcovering = false;
        }

        /// <summary>
        /// Assigned only inside ChangeState, so the StateLabel text and the visible controls always
        /// match it.
        /// </summary>
        private LoginState State { get; set; }

        public LoginPage()
        {
            InitializeComponent();

            // The EnteringPhoneNumber case of ChangeState contains no await, so the returned task
            // is already complete and Wait returns at once.
            ChangeState(LoginState.EnteringPhoneNumber).Wait();
        }

        /// <summary>
        /// Sets the hint text and switches the label to its "Valid" or "Invalid" visual state,
        /// which the XAML styles.
        /// </summary>
        private void NotificatinMessage(string message, bool isValid)
        {
            HintLabel.Text = message;
            VisualStateManager.GoToState(HintLabel, isValid ? "Valid" : "Invalid");
        }

        private bool ValidatePhoneNumber()
        {
            // The country prefix is added in code, so the user types only the rest of the number.
            // Trim removes only leading and trailing whitespace.
            var phoneText = PhoneEntry.Text.Trim();
            PhoneNumber = "+7" + phoneText;

            // The prefix and digits together must form 8 to 15 digits after an optional plus. For
            // example, "9123456789" becomes "+79123456789" with 11 digits and passes, while
            // "912-345" fails because of the dash.
            bool isValid = Regex.Match(PhoneNumber, @"^(\+?[0-9]{8,15})$").Success;

            // Marks the phone entry valid or invalid for both outcomes; a hint is written only on
            // failure.
            PhoneLoginEntry.SetValid(isValid);

            if (!isValid)
            {
                NotificatinMessage(TT.REGISTRATION_PHONE_INVALID.T(), false);
            }

            return isValid;
        }

        private async Task ShowActivity()
        {
            // Fades the hint out before the spinner fades in, so the two never show at full
            // opacity together; the two fades take about 500 ms in total.
            await HintLabel.FadeTo(0, 250);
            ActivityIndicator.IsRunning = true;
            await ActivityIndicator.FadeTo(1, 250);
        }

        /// <summary>
        /// Unlike ShowActivity this is immediate, with no animation, and restores the hint to full
        /// opacity.
        /// </summary>
        private void HideActivity()
        {
            ActivityIndicator.IsRunning = false;
            ActivityIndicator.Opacity = 0;
            HintLabel.Opacity = 1;
        }

        private bool ValidatePassword()
        {
            // A null entry or null text becomes an empty string, which fails the length check.
            string passwordTxt = PasswordEntry?.Text;

            Password = passwordTxt ?? "";

            // Any password of six or more characters passes. Below that, only the exact phone and
            // password pair in this condition is accepted.
            bool isValid = Password.Length >= 6 || (Password == "123" && PhoneNumber == "+70000000000");

            PasswordLoginEntry.SetValid(isValid);

            if (!isValid)
            {
                NotificatinMessage(TT.LOGIN_PASSWORD_TOO_SHORT.T(), false);
            }

            return isValid;
        }

        private bool ValidateCode()
        {
            string codeTxt = ConfirmCodeEntry?.Text;

            Code = codeTxt ?? "";

            bool isValid;

            // Accepts exactly four characters that int.TryParse reads as a number. For example,
            // "0123" passes, while "123" and "12a4" fail.
            isValid = int.TryParse(Code, out _) && Code.Length == 4;

            ConfirmCodeLoginEntry.SetValid(isValid);

            return isValid;
        }

        /// <summary>
        /// Each branch validates first and does nothing when validation fails, so the state stays
        /// the same and the entry shows as invalid. States without a branch here ignore the button.
        /// </summary>
        private async void SubmitButton_Clicked(object sender, EventArgs e)
        {
            if (State == LoginState.EnteringPhoneNumber)
            {
                if (ValidatePhoneNumber())
                {
                    await ShowActivity();

                    // A nullable result: false means the number is already registered, so the flow
                    // goes to login. True means the number is new, so the flow goes to
                    // registration. Null leads to Error.
                    var isPhoneUnique = await DependencyService.Get<ICellPhoneWebWork>().IsPhoneUnique(PhoneNumber);

                    if (isPhoneUnique == false)
                    {
                        await ChangeState(LoginState.AuthEnteringPassword);
                    }
                    else if (isPhoneUnique == true)
                    {
                        await ChangeState(LoginState.RegistrationEnteringPassword);
                    }
                    else
                    {
                        NotificatinMessage(TT.ERROR.T(), false);
                        await ChangeState(LoginState.Error);
                    }

                    // Runs after every outcome of the lookup, so it replaces whatever hint
                    // ChangeState or the error branch has just written with an empty valid hint.
                    NotificatinMessage(string.Empty, true);

                    HideActivity();
                }
            }
            else if (State == LoginState.AuthEnteringPassword)
            {
                if (ValidatePassword())
                {
                    await ShowActivity();

                    // AuthInProgress disables the entries and the button, so the password cannot
                    // be submitted again while Login runs.
                    await ChangeState(LoginState.AuthInProgress);

                    NotificatinMessage(string.Empty, true);

                    await Login();

                    HideActivity();
                }
            }
            else if (State == LoginState.RegistrationEnteringPassword)
            {
                if (ValidatePassword())
                {
                    await ShowActivity();
                    await ChangeState(LoginState.RegistrationSendingCode);

                    // Returns false without any server call when the phone or password is blank.
                    var isSent = await SendingConfirmationCode();

                    if (isSent)
                    {
                        await ChangeState(LoginState.RegistrationConfirmPhoneNumberEnteringCode);
                        // Written after the state change, so this text is the one left on screen.
                        NotificatinMessage(string.Format(TT.CONFIRMPHONE_SMS_SENT_FORMAT.T(), PhoneNumber), true);
                    }
                    else
                    {
                        ErrorMessage = string.Format(TT.CONFIRMPHONE_ERROR_SEND_SMS_FORMAT.T(), PhoneNumber);
                        NotificatinMessage(ErrorMessage, false);
                        await ChangeState(LoginState.Error);
                    }

                    HideActivity();
                }
            }

            else if (State == LoginState.RegistrationConfirmPhoneNumberEnteringCode)
            {
                // The code is sent only when it passes the four-digit check; otherwise the entry
                // is just marked invalid and no hint is set.
                if (ValidateCode())
                {
                    await ShowActivity();
                    await ChangeState(LoginState.RegistrationConfirmingCode);

                    await ConfirmingCodeForRegistration();

                    HideActivity();
                }

            }


        }

        /// <summary>
        /// On success this closes the login UI: it marks the shell for a data refresh, pops every
        /// modal page, then returns the navigation stack to its root.
        /// </summary>
        private async Task Login()
        {
            var loginResult = await AccountManager.Login(PhoneNumber, Password);

            // Success is decided by AccountManager.IsAuthorized after the call; loginResult is
            // used only for its error text.
            if (!AccountManager.IsAuthorized)
            {
                await ChangeState(LoginState.AuthEnteringPassword);
                // Must follow ChangeState, because ChangeState sets the default password hint and
                // would overwrite this error text.
                NotificatinMessage(loginResult.ErrorMessage, false);
                return;
            }

            (Shell.Current as AppShell).RealtyRefreshRequired = true;

            // PopToRootAsync does not close modal pages, so they are popped one by one until the
            // modal stack is empty.
            while (Shell.Current.Navigation.ModalStack.Count > 0)
            {
                await Shell.Current.Navigation.PopModalAsync();
            }

            await Shell.Current.Navigation.PopToRootAsync();
        }



        private async Task<bool> SendingConfirmationCode()
        {
            if (string.IsNullOrWhiteSpace(PhoneNumber) || string.IsNullOrWhiteSpace(Password)) return false;


            // Item1 of the returned tuple carries the send status.
            var r = await DependencyService.Get<ICellPhoneWebWork>().SendConfirmationCode(PhoneNumber, true);

            // если отправилось или отправлялось ранее, то формально все хорошо
            if (r.Item1
                == SendSMSResultStatus.Sent
                || r.Item1
                == SendSMSResultStatus.SentPreviusly) return true;
            // а если нет, то все плохо
            else return false;
        }

        /// <summary>
        /// Checks that the number is still unregistered, verifies the code, then creates the
        /// account. Each failure ends in the Error state or, for a wrong code, in code entry again.
        /// </summary>
        private async Task ConfirmingCodeForRegistration()
        {
            ConfirmCodeLoginEntry.SetValid(true);

            var ww = DependencyService.Get<ICellPhoneWebWork>();

            // Checks uniqueness again before using the code, so a number that is no longer unique
            // goes to Error instead of registration.
            var IsPhoneUnique = await ww.IsPhoneUnique(PhoneNumber);

            if (IsPhoneUnique == true)
            {
                var state = await ww.CheckConfirmationCode(PhoneNumber, Code);

                // Item1 is the verification outcome. Only when it is true is RegisterNewUser
                // called with the stored PhoneNumber and Password.
                if (state.Item1)
                {
                    ConfirmCodeLoginEntry.SetValid(true);

                    var result = await ww.RegisterNewUser(PhoneNumber, Password);

                    // RegistrationComplete only hides the spinner and sets the title; the entries
                    // keep their previous settings.
                    if(result.Item1)await ChangeState(LoginState.RegistrationComplete);
                    else
                    {
                        ErrorMessage = TT.ERROR_HAS_OCCURRED.T();
                        await ChangeState(LoginState.Error);
                    }
                }
                else
                {
                    ConfirmCodeLoginEntry.SetValid(false);
                    NotificatinMessage(TT.CONFIRMPHONE_WRONG_CODE.T(), false);
                    // Returns to code entry so the user can type the code again; the code entry
                    // stays marked invalid.
                    await ChangeState(LoginState.RegistrationConfirmPhoneNumberEnteringCode);
                }
            }
            else if (IsPhoneUnique == false)
            {
                ErrorMessage = TT.PHONENUMBER_ALREADY_EXISTS.T();
                await ChangeState(LoginState.Error);
            }
            else
            {
                ErrorMessage = TT.ERROR_HAS_OCCURRED.T();
                await ChangeState(LoginState.Error);
            }
        }

        /// <summary>
        /// Values kept between steps. PhoneNumber, Password and Code are written by the matching
        /// Validate methods just before they are used, and ErrorMessage is set on failure paths.
        /// </summary>
        public string PhoneNumber { get; set; }
        public string Password { get; set; }
        public string Code { get; set; }
        public string NewPassword { get; set; }
        public string ErrorMessage { get; set; }

        private void SetTitle(string title)
        {
            TitleLabel.Text = title;
        }

        /// <summary>
        /// Same effect as NotificatinMessage; called with no arguments it clears the hint and shows
        /// it as valid.
        /// </summary>
        private void SetHint(string message = "", bool isValid = true)
        {
            HintLabel.Text = message;
            VisualStateManager.GoToState(HintLabel, isValid ? "Valid" : "Invalid");
        }

        private async Task ChangeState(LoginState newState)
        {
            State = newState;
            // Makes the current state visible on the page by its enum name.
            StateLabel.Text = State.ToString();

            switch (State)
            {
                case LoginState.EnteringPhoneNumber:
                    HideActivity();
                    SetTitle(TT.LOGIN_LABEL.T());
                    SetHint("", true);
                    PhoneLoginEntry.IsEnabled = true;


                    // Fades out and disables the password and code entries; their IsVisible flags
                    // stay as they were.
                    ConfirmCodeLoginEntry.Opacity = 0;
                    ConfirmCodeLoginEntry.IsEnabled = false;

                    PasswordLoginEntry.Opacity = 0;
                    PasswordLoginEntry.IsEnabled = false;

                    RecoverPasswordLabel.IsVisible = false;
                    RecoverPasswordLabel.IsEnabled = false;

                    SubmitButton.IsEnabled = true;
                    SubmitButton.Text = TT.NEXT.T();
                    break;

                case LoginState.AuthEnteringPassword:
                    HideActivity();
                    SetTitle(TT.LOGIN_LABEL.T());
                    SetHint(TT.LOGIN_ENTER_PASSWORD.T(), true);
                    PhoneLoginEntry.IsEnabled = true;
                    ConfirmCodeLoginEntry.Opacity = 0;
                    ConfirmCodeLoginEntry.IsEnabled = false;
                    ConfirmCodeLoginEntry.IsVisible = false;
                    PasswordLoginEntry.IsVisible = true;
                    PasswordLoginEntry.IsEnabled = true;
                    // IsVisible and IsEnabled are set first so the fade to full opacity runs on a
                    // control that is already shown.
                    await PasswordLoginEntry.FadeTo(1, 250);

                    RecoverPasswordLabel.IsVisible = true;
                    RecoverPasswordLabel.IsEnabled = true;
                    SubmitButton.IsEnabled = true;
                    SubmitButton.Text = TT.LOGIN_BUTTON_LABEL_ENTER.T();
                    break;

                case LoginState.AuthInProgress:
                    await ShowActivity();
                    SetTitle(TT.LOGIN_LABEL.T());
                    SetHint("", true);
                    PhoneLoginEntry.IsEnabled = false;
                    PasswordLoginEntry.IsEnabled = false;
                    ConfirmCodeLoginEntry.IsEnabled = false;
                    SubmitButton.IsEnabled = false;
                    break;

                case LoginState.Error:
                    HideActivity();
                    SetTitle(TT.ERROR.T());
                    PhoneLoginEntry.IsEnabled = true;
                    ConfirmCodeLoginEntry.Opacity = 0;
                    ConfirmCodeLoginEntry.IsEnabled = false;

                    PasswordLoginEntry.Opacity = 0;
                    PasswordLoginEntry.IsEnabled = false;
                    SubmitButton.IsEnabled = false;
                    break;

                case LoginState.RegistrationConfirmingCode:
                    await ShowActivity();
                    PhoneLoginEntry.IsEnabled = false;
                    ConfirmCodeLoginEntry.IsEnabled = false;

                    PasswordLoginEntry.IsEnabled = false;

                    // The chained assignment sets IsVisible first and then copies the same value
                    // into IsEnabled.
                    RecoverPasswordLabel.IsEnabled = RecoverPasswordLabel.IsVisible = false;

                    SubmitButton.IsEnabled = false;

                    break;

                case LoginState.RegistrationEnteringPassword:
                    HideActivity();
                    SetTitle(TT.REGISTRATION_LABEL.T());
                    SetHint(TT.REGISTRATION_HINT.T(), true);
                    PhoneLoginEntry.IsEnabled = true;
                    ConfirmCodeLoginEntry.Opacity = 0;
                    ConfirmCodeLoginEntry.IsEnabled = false;
                    ConfirmCodeLoginEntry.IsVisible = false;
                    PasswordLoginEntry.IsVisible = true;
                    PasswordLoginEntry.IsEnabled = true;
                    await PasswordLoginEntry.FadeTo(1, 250);

                    RecoverPasswordLabel.IsEnabled = RecoverPasswordLabel.IsVisible = true;

                    SubmitButton.IsEnabled = true;
                    SubmitButton.Text = TT.REGISTRATION_BUTTON_LABEL.T();
                    break;

                case LoginState.RegistrationConfirmPhoneNumberEnteringCode:
                    HideActivity();
                    SetTitle(TT.CONFIRMPHONE_LABEL.T());
                    // The hint shows the full number, including the +7 prefix added during
                    // validation.
                    SetHint(string.Format(TT.CONFIRMPHONE_SMS_SENT_FORMAT.T(), PhoneNumber), true);
                    PhoneLoginEntry.IsEnabled = true;
                    PasswordLoginEntry.Opacity = 0;
                    PasswordLoginEntry.IsEnabled = false;
                    PasswordLoginEntry.IsVisible = false;
                    ConfirmCodeLoginEntry.IsVisible = true;
                    ConfirmCodeLoginEntry.IsEnabled = true;
                    await ConfirmCodeLoginEntry.FadeTo(1, 250);

                    RecoverPasswordLabel.IsEnabled = RecoverPasswordLabel.IsVisible = false;

                    SubmitButton.IsEnabled = true;
                    SubmitButton.Text = TT.CONFIRMPHONE_BUTTON_LABEL.T();
                    break;

                case LoginState.RegistrationSendingCode:
                    await ShowActivity();
                    PhoneLoginEntry.IsEnabled = false;
                    ConfirmCodeLoginEntry.IsEnabled = false;
                    PasswordLoginEntry.IsEnabled = false;
                    SubmitButton.IsEnabled = false;

                    break;

                case LoginState.RegistrationComplete:
                    HideActivity();
                    SetTitle(TT.REGISTRATION_COMPLETE.T());
                    break;

                default:
                    // States without their own case, such as the recovery ones and
                    // RegistrationResendingCode, change no controls and only name themselves in
                    // this label.
                    UncatchedStateLabel.Text = State.ToString();
                    break;
            }
        }

        private async void PhoneEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit made after the first step restarts the flow, so a password or code typed
            // for an earlier number is never sent with a new one. Edits made during the first step
            // change nothing.
            if (State != LoginState.EnteringPhoneNumber)
            {
                await ChangeState(LoginState.EnteringPhoneNumber);
                PasswordEntry.Text = string.Empty;
                ConfirmCodeEntry.Text = string.Empty;
            }
        }

        private void PasswordEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void EyeButton_Clicked(object sender, EventArgs e)
        {
            // Switches the password entry between masked and plain text.
            PasswordEntry.IsPassword = !PasswordEntry.IsPassword;
        }

    }
}
