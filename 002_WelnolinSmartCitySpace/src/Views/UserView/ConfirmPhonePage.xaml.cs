/*
 * Confirms a phone number by SMS code and then registers a new user with PhoneNumber and Password,
 * which the caller must set before the page appears. On appearing it asks the ICellPhoneWebWork
 * service for a code, shows a hint for the result and starts a countdown that enables the resend
 * button three minutes after SentDate. ResendEnabled is the shared switch: the countdown stops as
 * soon as it turns true, and the resend handler does nothing while it is false. Submitting checks
 * the number format and a four-digit code, then checks uniqueness, verifies the code, registers
 * and calls AccountManager.ForceLoginPage.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Text.RegularExpressions;
using Xamarin.CommunityToolkit.UI.Views;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.WebWork;

namespace Welnolin.SmartCitySpace.Views.UserView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConfirmPhonePage : ContentPage
	{
        public string PhoneNumber { get; set; }
        public string Password { get; set; }

        public ConfirmPhonePage()
		{
			InitializeComponent();

			// Bindings in the XAML, such as the one for ResendEnabled, resolve against this page's
			// own properties.
			BindingContext = this;
		}

        public bool ResendEnabled
        {
            get { return (bool)GetValue(ResendEnabledPropery); }
            set { SetValue(ResendEnabledPropery, value); }
        }

        /// <summary>
        /// The default is false, so resend stays off until a countdown finishes or the server
        /// reports that a new code is needed.
        /// </summary>
        public static readonly BindableProperty ResendEnabledPropery =
            BindableProperty.Create("ResendEnabled", typeof(bool), typeof(ConfirmPhonePage), false, BindingMode.TwoWay);

        /// <summary>
        /// Static, so the time of the last send outlives this page instance; the SentPreviusly
        /// branch of SendSMS counts down from this stored value without resetting it.
        /// </summary>
        public static DateTime SentDate { get; set; } = DateTime.Now;

        private void SetResendLabel(string text)
        {
            ResentCodeButton.Text = Localization.Extensions.T(Localization.TT.CONFIRMPHONE_RESEND_BUTTON_LABEL) + text;
        }

        /// <summary>
        /// Two phases: while more than a minute is left the label shows whole minutes, and in the
        /// last minute it shows seconds. At the end it sets ResendEnabled and clears the suffix.
        /// Each wait is followed by a ResendEnabled check, so setting the flag elsewhere ends the
        /// loop early.
        /// </summary>
        async Task ResendCountdown3Minutes()
        {
            if (ResendEnabled)
                return;

            // Resend becomes available three minutes after SentDate; if that moment has already
            // passed, both phases are skipped and resend is enabled at once.
            DateTime resendEnabledDate = SentDate + new TimeSpan(0, 3, 0);

            var minute = TimeSpan.FromMinutes(1);
            var second = TimeSpan.FromSeconds(1);
            TimeSpan diff;

            if (resendEnabledDate > DateTime.Now)
            {
                int lastMinutes = -1;

                while(true)
                {
                    if (ResendEnabled)
                        return;

                    if (resendEnabledDate < DateTime.Now)
                        break;

                    diff = resendEnabledDate - DateTime.Now;
                    if (diff <= minute)
                        break;

                    int minutes = diff.Minutes;
                    // Rounds up near the next minute, e.g. 2:55 left gives Minutes 2 and Seconds
                    // 55, so the label shows 3.
                    if (diff.Seconds > 49)
                        ++minutes;

                    if (lastMinutes < 0)
                        lastMinutes = minutes;
                    else if (lastMinutes == minutes)
                    {
                        // The rounded minute has not changed yet, so it polls once a second
                        // instead of redrawing the label.
                        await Task.Delay(1000);
                        if (ResendEnabled)
                            return;

                        if (resendEnabledDate < DateTime.Now)
                            break;

                        continue;
                    }
                    else
                        lastMinutes = minutes;

                    SetResendLabel($"\n({minutes} {Localization.Extensions.T(Localization.TT.MINUTES_SHORT)})");

                    // Sleeps off the sub-minute remainder so the next pass lands near a minute
                    // boundary, e.g. 2:55.300 left waits 55.3 s, leaving about 2:00.
                    await Task.Delay(diff.Seconds * 1000 + diff.Milliseconds);
                }
            }

            if (ResendEnabled)
                return;

            if (resendEnabledDate > DateTime.Now)
            {
                diff = resendEnabledDate - DateTime.Now;
                // When the minute phase was skipped with more than a minute left, it shows "1" and
                // sleeps until exactly one minute remains.
                if (diff > minute)
                {
                    SetResendLabel($"\n(1 {Localization.Extensions.T(Localization.TT.MINUTES_SHORT)})");
                    await Task.Delay(diff - minute);
                }

                while (true)
                {
                    if (resendEnabledDate < DateTime.Now)
                        break;

                    if (ResendEnabled)
                        return;

                    diff = resendEnabledDate - DateTime.Now;
                    // Convert.ToInt32 rounds to the nearest integer, with ties to even, so 59.6 s
                    // shows as 60.
                    int secondsLeft = Convert.ToInt32(diff.TotalSeconds);
                    if (secondsLeft < 1)
                        break;

                    SetResendLabel($" ({secondsLeft})");

                    await Task.Delay(second);
                }

                if (ResendEnabled)
                    return;
            }

            if (ResendEnabled)
                return;

            ResendEnabled = true;
            SetResendLabel(string.Empty);
        }

        /// <summary>
        /// Does nothing unless both PhoneNumber and Password are non-blank. Only Item1 of the
        /// service result is used, and each status decides whether the code entry is enabled and
        /// whether a countdown starts.
        /// </summary>
        async Task SendSMS()
        {
            if (string.IsNullOrWhiteSpace(PhoneNumber) || string.IsNullOrWhiteSpace(Password))
                return;

            SetHint(string.Format(Localization.Extensions.T(Localization.TT.CONFIRMPHONE_HINT_SENDING_SMS_TO_NUMBER_FORMAT), PhoneNumber), true);
            ConfirmCodeLoginEntry.IsEnabled = false;

            await ShowActivity();

            var resultStatus = (await DependencyService.Get<ICellPhoneWebWork>().SendConfirmationCode(PhoneNumber, false)).Item1;
            if (resultStatus == SendSMSResultStatus.Sent)
            {
                ConfirmCodeLoginEntry.IsEnabled = true;
                SetHint(string.Format(Localization.Extensions.T(Localization.TT.CONFIRMPHONE_SMS_SENT_FORMAT), PhoneNumber), true);
                HideActivity();

                ResendEnabled = false;
                // Set after a confirmed send, so the countdown runs the full three minutes from
                // now.
                SentDate = DateTime.Now;
                await ResendCountdown3Minutes();
            }
            else if (resultStatus == SendSMSResultStatus.LimitsExceeded)
            {
                ConfirmCodeLoginEntry.IsEnabled = false;
                SetHint(Localization.Extensions.T(Localization.TT.CONFIRMPHONE_HINT_LIMITS_EXCEEDED), false);
                HideActivity();
            }
            else if (resultStatus == SendSMSResultStatus.SentPreviusly)
            {
                SetHint(string.Format(Localization.Extensions.T(Localization.TT.CONFIRMPHONE_SMS_SENT_PREVIOUSLY_FORMAT), PhoneNumber), true);

                ResendEnabled = false;

                ConfirmCodeLoginEntry.IsEnabled = true;
                HideActivity();
                await ResendCountdown3Minutes();
            }
            else if (resultStatus == SendSMSResultStatus.NewCodeRequired)
            {
                SetHint(Localization.Extensions.T(Localization.TT.CONFIRMPHONE_NEED_TO_RESEND), true);
                // Resend is enabled straight away and code entry stays disabled until a new code
                // is requested.
                ResendEnabled = true;

                ConfirmCodeLoginEntry.IsEnabled = false;
                HideActivity();
            }
            else 
            {
                SetHint(Localization.Extensions.T(Localization.TT.ERROR_HAS_OCCURRED), false);

                ResendEnabled = false;
                ConfirmCodeLoginEntry.IsEnabled = false;
                HideActivity();
            }
        }

        /// <summary>
        /// Runs on each appearance, so every return to the page requests a code again. Focus is set
        /// only after SendSMS finishes, and in the Sent and SentPreviusly branches that includes
        /// the whole countdown.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await SendSMS();

            ConfirmCodeEntry.Focus();
        }

        void SetLabels(string message)
        {
            HintLabel.Text = message;
        }

        /// <summary>
        /// Ignores taps until the countdown or a NewCodeRequired result has set ResendEnabled.
        /// </summary>
        private async void ResentCodeButton_Clicked(object sender, EventArgs e)
        {
            if (!ResendEnabled)
                return;

            await ResendCode();
        }


        /// <summary>
        /// Resent and AlreadySent both restart the three-minute countdown from now; any other
        /// status just hides the activity. The finally block calls HideActivity again, also after
        /// an exception, and because that method only sets properties, repeated calls leave the
        /// same state.
        /// </summary>
        async Task ResendCode()
        {
            SetHint(Localization.Extensions.Format(Localization.Extensions.T(Localization.TT.CONFIRMPHONE_HINT_RESENDING_SMS_TO_NUMBER_FORMAT), PhoneNumber), true);
            ConfirmCodeLoginEntry.IsEnabled = false;

            await ShowActivity();

            try
            {
                var resendResult = await DependencyService.Get<ICellPhoneWebWork>().ResendConfirmationCode(PhoneNumber);
                if (resendResult.Item1 == ResendSMSResultStatus.NoResendAvailable)
                {
                    SetHint(Localization.Extensions.T(Localization.TT.CONFIRMPHONE_HINT_NO_RESEND_AVAILABLE), false);
                    ConfirmCodeLoginEntry.IsEnabled = true;

                    HideActivity();
                    return;
                }
                else if (resendResult.Item1 == ResendSMSResultStatus.Resent)
                {
                    SetHint(Localization.Extensions.Format(Localization.Extensions.T(Localization.TT.CONFIRMPHONE_HINT_RESENT_FORMAT), PhoneNumber), true);
                    ConfirmCodeLoginEntry.IsEnabled = true;
                    HideActivity();

                    SentDate = DateTime.Now;
                    ResendEnabled = false;
                    await ResendCountdown3Minutes();
                    return;
                }
                else if (resendResult.Item1 == ResendSMSResultStatus.AlreadySent)
                {
                    SetHint(Localization.Extensions.T(Localization.TT.CONFIRMPHONE_HINT_ALREADY_SENT), true);
                    ConfirmCodeLoginEntry.IsEnabled = true;
                    HideActivity();

                    SentDate = DateTime.Now;
                    ResendEnabled = false;
                    await ResendCountdown3Minutes();
                    return;
                }
                else if (resendResult.Item1 == ResendSMSResultStatus.ErrorResending)
                {
                    SetHint(Localization.Extensions.T(Localization.TT.ERROR_HAS_OCCURRED), false);
                    ConfirmCodeLoginEntry.IsEnabled = true;
                    HideActivity();
                    return;
                }

                HideActivity();
            }
            catch (Exception exc)
            {
                App.RegisterException(exc);
                SetHint(Localization.Extensions.T(Localization.TT.ERROR_HAS_OCCURRED), false);
                ConfirmCodeLoginEntry.IsEnabled = true;
                return;
            }
            finally
            {
                HideActivity();
            }
        }

        private bool _codeSent { get; set; }


        bool CheckNumber()
        {
            // Accepts an optional leading plus followed by 8 to 15 digits and nothing else, e.g.
            // "+12345678" passes and "123-4567" fails. Regex.Match throws on a null PhoneNumber.
            var match = Regex.Match(PhoneNumber, "^(\\+?[0-9]{8,15})$");
            return match.Success;
        }

        string Code { get; set; }
        bool CheckCode()
        {
            // Stores the entered text for NextStep and marks the entry valid or invalid. It needs
            // exactly four characters that parse as an int, e.g. "0042" passes and "12a4" fails.
            Code = ConfirmCodeEntry?.Text ?? "";
            bool retVal = int.TryParse(Code, out _) && Code.Length == 4;
            ConfirmCodeLoginEntry.SetValid(retVal);
            return retVal;
        }

        async void SubmitButton_Clicked(object sender, EventArgs e)
        {

            // Disabling the whole form while NextStep runs blocks a second submit.
            AllFormsStackLayout.IsEnabled = false;
            // The non-short-circuit & makes CheckCode run even when the number fails, so the
            // entry's validity mark is always updated.
            if (CheckNumber() & CheckCode())
                await NextStep();
            AllFormsStackLayout.IsEnabled = true;
        }

        private void SetHint(string message = "", bool isValid = true)
        {
            HintLabel.Text = message;
            // Switches HintLabel between the "Valid" and "Invalid" visual states to style the
            // message.
            VisualStateManager.GoToState(HintLabel, isValid ? "Valid" : "Invalid");
        }

        /// <summary>
        /// Fades the hint out and then the indicator in, 250 ms each; HideActivity reverses this at
        /// once, without animation.
        /// </summary>
        async Task ShowActivity()
        {
            await HintLabel.FadeTo(0, 250);
            ActivityIndicator.IsRunning = true;
            await ActivityIndicator.FadeTo(1, 250);
        }

        void HideActivity()
        {
            ActivityIndicator.IsRunning = false;
            ActivityIndicator.Opacity = 0;
            HintLabel.Opacity = 1;
        }

		async Task NextStep()
		{
            try
            {
                await ShowActivity();

                // Clears any earlier invalid mark before the server round trip.
                ConfirmCodeLoginEntry.SetValid(true);

                ICellPhoneWebWork ww = DependencyService.Get<ICellPhoneWebWork>();
                var isUnique = await ww.IsPhoneUnique(PhoneNumber);
                // IsPhoneUnique gives three outcomes: true goes on to verify the code, false means
                // the number is taken, and any other result is shown as a general error.
                if (isUnique == true)
                {
                    var cr = await ww.CheckConfirmationCode(PhoneNumber, Code);
                    if (cr.Item1)
                    {
                        var regResult = await ww.RegisterNewUser(PhoneNumber, Password);
                        if (regResult.Item1)
                        {
                            await AccountManager.ForceLoginPage(this, PhoneNumber);
                        }
                        else
                        {
                            await DisplayAlert(string.Empty, Localization.Extensions.T(Localization.TT.ERROR_HAS_OCCURRED), Localization.Extensions.T(Localization.TT.OK));
                        }
                    }
                    else
                    {
                        ConfirmCodeLoginEntry.SetValid(false);
                        SetHint(Localization.Extensions.T(Localization.TT.CONFIRMPHONE_WRONG_CODE), false);
                    }
                }
                else if (isUnique == false)
                {
                    await DisplayAlert(string.Empty, Localization.Extensions.T(Localization.TT.PHONENUMBER_ALREADY_EXISTS), Localization.Extensions.T(Localization.TT.OK));
                }
                else
                {
                    await DisplayAlert(string.Empty, Localization.Extensions.T(Localization.TT.ERROR_HAS_OCCURRED), Localization.Extensions.T(Localization.TT.OK));
                }
            }
            catch (Exception exc)
            {
                // Exceptions are only logged through App.RegisterException, so the user sees no
                // message; the finally block still hides the activity.
                App.RegisterException(exc);
            }
            finally
            {
                HideActivity();
            }
		}

        private bool IsBackTapped { get; set; }

        /// <summary>
        /// IsBackTapped blocks repeated taps while a pop is in progress. The page is popped from
        /// the modal stack if it is there, otherwise from the navigation stack, and if it is in
        /// neither, nothing happens.
        /// </summary>
        async private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (IsBackTapped)
                return;

            IsBackTapped = true;

            if (Navigation.ModalStack.Contains(this))
                await Navigation.PopModalAsync(false);
            else if (Navigation.NavigationStack.Contains(this))
                await Navigation.PopAsync(false);
            
            IsBackTapped = false;
        }
    }
}
