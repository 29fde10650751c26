/*
 * Walks a user through password recovery in four steps: phone number, SMS confirmation code, new
 * password, then a hand-off to the login page. The private State property drives the page.
 * SetState writes it and redraws the three input groups, the hint, the activity indicator and the
 * submit button to match it. PerfomSubmit reads State to decide which input to validate and which
 * ICellPhoneWebWork call to make, then moves to the resulting state. Both the hardware back button
 * and the tap handler go through StepBackState, which either moves one step back inside the page
 * or reports that the page itself should close.
 */
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Localization;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnolin.SmartCitySpace.WebWork;
using System.Text.RegularExpressions;
using System.Linq;


namespace Welnolin.SmartCitySpace.Views.UserView {

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RecoveryPasswordPage : ContentPage {


		public RecoveryPasswordPage()  {
			InitializeComponent();
			// The EnteringPhone branch of SetState contains no await, so it runs to completion
			// here even though the returned task is not awaited.
			SetState(PageState.EnteringPhone);
		}


		protected override bool OnBackButtonPressed() {
			// The task's Result is read synchronously because this override must return a bool.
			// Returning true swallows the back press after an in-page step back.
			if (StepBackState().Result) {
				return true;
			}
			return base.OnBackButtonPressed();
		}


		/// <summary>
		/// Returns false only for the three phone-entry states, so the caller closes the page.
		/// Every other state moves back inside the page and returns true.
		/// </summary>
		private async Task<bool> StepBackState() {


			switch (State) {

				// предыдущего состояния нету
				case PageState.EnteringPhone:
				case PageState.ValidatingPhoneUnregistered:
				case PageState.ValidatingPhoneFailed:
					return false;

				// вводим телефон
				case PageState.ValidatingPhoneProcessing:
				case PageState.SendingSMSProcessing:
				case PageState.SendingSMSFailed:
				case PageState.EnteringConfirmationCode:
				case PageState.ValidatingConfirmationCodeWrongCode:
				case PageState.ValidatingConfirmationCodeFailed:
					// From any SMS or code state, the user goes back to re-entering the phone
					// number.
					await SetState(PageState.EnteringPhone);
					return true;

				// вводим код
				case PageState.ValidatingConfirmationCodeProcessing:
					await SetState(PageState.EnteringConfirmationCode);
					return true;


				// вводим новый пароль
				case PageState.EnteringNewPassword:
				case PageState.ValidatingNewPasswordFailed:
				case PageState.ValidatingNewPasswordBadPassword:
					// From the new-password states, the user returns to the phone step, not to the
					// code step. A new code then has to be requested.
					await SetState(PageState.EnteringPhone);
					return true;

				// After success, "back" opens the login page with the recovered phone number, the
				// same as pressing the submit button.
				case PageState.PasswordChandegSuccessfully:
					await AccountManager.ForceLoginPage(this, PhoneNumber);
					return true;

				case PageState.ValidatingNewPasswordProcessing:
					await SetState(PageState.EnteringNewPassword);
					return true;


				default:
					await SetState(PageState.EnteringPhone);
					return true;
			}
		}



		/// <summary>
		/// Holds the full number including the "+7" prefix. ValidatePhoneNumber writes it, and the
		/// web calls, hint messages and login hand-off all read it. A caller may set it before the
		/// page appears so OnAppearing can prefill the entry.
		/// </summary>
		public string PhoneNumber { get; set; }


		/// <summary>
		/// Does the reverse of ValidatePhoneNumber. It accepts only numbers starting with "+7" that
		/// match the same 8–15 digit pattern, then puts the rest into the entry. For example,
		/// "+71234567890" shows as "1234567890". Other input leaves the entry untouched.
		/// </summary>
		public void SetPhoneNumber(string number) {

			if (!String.IsNullOrWhiteSpace(number)) {
				if (number.StartsWith("+7")) {
					if (Regex.Match(number, @"^(\+?[0-9]{8,15})$").Success) {

						PhoneEntry.Text = number.Substring(2); ;
					}
				}
			}
		}

		protected override void OnAppearing() {
			base.OnAppearing();
			// Prefills the entry each time the page appears, from whatever PhoneNumber currently
			// holds.
			SetPhoneNumber(PhoneNumber);
		}



		private void EyeButton_Clicked(object sender, EventArgs e) {
			NewPasswordEntry.IsPassword = !NewPasswordEntry.IsPassword;
		}

		/// <summary>
		/// Fades the hint out over 250 ms, then starts the indicator and fades it in over another
		/// 250 ms. Callers await this before they disable any controls.
		/// </summary>
		private async Task ShowActivity() {
			await HintLabel.FadeTo(0, 250);
			ActivityIndicator.IsRunning = true;
			await ActivityIndicator.FadeTo(1, 250);
		}

		/// <summary>
		/// A null message keeps the current hint text. Unlike ShowActivity, opacities switch
		/// instantly here.
		/// </summary>
		private void HideActivity(string setHintMessage = null, bool setHintIsValid = true) {
			if (setHintMessage != null)
				SetHint(setHintMessage, setHintIsValid);

			ActivityIndicator.IsRunning = false;
			ActivityIndicator.Opacity = 0;
			HintLabel.Opacity = 1;
		}

		/// <summary>
		/// Switches HintLabel between its "Valid" and "Invalid" visual states. This is how errors
		/// are styled differently from normal guidance.
		/// </summary>
		private void SetHint(string message = "", bool isValid = true) {
			HintLabel.Text = message;
			VisualStateManager.GoToState(HintLabel, isValid ? "Valid" : "Invalid");
		}

		/// <summary>
		/// Written only by SetState, as its first step.
		/// </summary>
		private PageState State { get; set; }

		private async Task SetState(PageState newState) {

			// State is set before any await in the branches below, so a re-entrant read during
			// ShowActivity already sees the new state.
			State = newState;

			switch (newState) {
				// Each branch sets all three groups plus the button. Earlier steps stay visible
				// but disabled once later steps appear, so the user can see what was already
				// entered.
				case PageState.EnteringPhone:
					HideActivity(TT.ENTER_AND_CHECK_PHONENUMBER.T(), true);
					PhoneLoginEntry.IsVisible = true;
					PhoneLoginEntry.IsEnabled = true;

					ConfirmCodeLoginEntry.IsVisible = false;
					ConfirmCodeLoginEntry.IsEnabled = false;

					NewPasswordLoginEntry.IsVisible = false;
					NewPasswordLoginEntry.IsEnabled = false;

					SubmitButton.IsEnabled = true;
					SubmitButton.Text = TT.RECOVERY_ENTER_PHONE_BUTTON_LABEL.T();
					PhoneEntry.Focus();


					break;
				case PageState.ValidatingPhoneProcessing:
					// The processing states disable the submit button, so a second tap cannot
					// start the same request twice while it is in flight.
					await ShowActivity();

					PhoneLoginEntry.IsVisible = true;
					PhoneLoginEntry.IsEnabled = false;

					ConfirmCodeLoginEntry.IsVisible = false;
					ConfirmCodeLoginEntry.IsEnabled = false;

					NewPasswordLoginEntry.IsVisible = false;
					NewPasswordLoginEntry.IsEnabled = false;

					SubmitButton.IsEnabled = false;

					break;
				case PageState.ValidatingPhoneUnregistered:
					HideActivity(TT.PHONE_UNREGISTERED.T(), false);

					PhoneLoginEntry.IsVisible = true;
					PhoneLoginEntry.IsEnabled = true;

					ConfirmCodeLoginEntry.IsVisible = false;
					ConfirmCodeLoginEntry.IsEnabled = false;

					NewPasswordLoginEntry.IsVisible = false;
					NewPasswordLoginEntry.IsEnabled = false;

					SubmitButton.IsEnabled = true;
					SubmitButton.Text = TT.RECOVERY_ENTER_PHONE_BUTTON_LABEL.T();
					PhoneEntry.Focus();


					break;
				case PageState.ValidatingPhoneFailed:
					HideActivity(TT.PHONE_VALIDATING_ERROR.T(), false);

					PhoneLoginEntry.IsVisible = true;
					PhoneLoginEntry.IsEnabled = true;

					ConfirmCodeLoginEntry.IsVisible = false;
					ConfirmCodeLoginEntry.IsEnabled = false;

					NewPasswordLoginEntry.IsVisible = false;
					NewPasswordLoginEntry.IsEnabled = false;

					SubmitButton.IsEnabled = true;
					SubmitButton.Text = TT.RECOVERY_ENTER_PHONE_BUTTON_LABEL.T();
					PhoneEntry.Focus();


					break;
				case PageState.SendingSMSProcessing:
					await ShowActivity();

					// While the SMS is being sent, all three groups are hidden and only the
					// activity indicator shows.
					PhoneLoginEntry.IsVisible = false;
					PhoneLoginEntry.IsEnabled = false;

					ConfirmCodeLoginEntry.IsVisible = false;
					ConfirmCodeLoginEntry.IsEnabled = false;

					NewPasswordLoginEntry.IsVisible = false;
					NewPasswordLoginEntry.IsEnabled = false;

					SubmitButton.IsEnabled = false;

					break;
				case PageState.SendingSMSFailed:
					HideActivity(TT.CONFIRMPHONE_ERROR_SEND_SMS_FORMAT.T().Format(PhoneNumber), false);

					PhoneLoginEntry.IsVisible = true;
					PhoneLoginEntry.IsEnabled = true;

					ConfirmCodeLoginEntry.IsVisible = false;
					ConfirmCodeLoginEntry.IsEnabled = false;

					NewPasswordLoginEntry.IsVisible = false;
					NewPasswordLoginEntry.IsEnabled = false;

					SubmitButton.IsEnabled = true;
					SubmitButton.Text = TT.RECOVERY_ENTER_PHONE_BUTTON_LABEL.T();
					PhoneEntry.Focus();


					break;
				case PageState.EnteringConfirmationCode:
					// The hint shows the number the code was sent to, taken from PhoneNumber.
					HideActivity(TT.CONFIRMPHONE_SMS_SENT_FORMAT.T().Format(PhoneNumber), true);

					PhoneLoginEntry.IsVisible = true;
					PhoneLoginEntry.IsEnabled = false;

					ConfirmCodeLoginEntry.IsVisible = true;
					ConfirmCodeLoginEntry.IsEnabled = true;

					NewPasswordLoginEntry.IsVisible = false;
					NewPasswordLoginEntry.IsEnabled = false;


					SubmitButton.IsEnabled = true;
					SubmitButton.Text = TT.CONFIRMPHONE_BUTTON_LABEL.T();
					ConfirmCodeEntry.Focus();
					break;
				case PageState.ValidatingConfirmationCodeProcessing:
					await ShowActivity();

					PhoneLoginEntry.IsVisible = true;
					PhoneLoginEntry.IsEnabled = false;

					ConfirmCodeLoginEntry.IsVisible = true;
					ConfirmCodeLoginEntry.IsEnabled = false;

					NewPasswordLoginEntry.IsVisible = false;
					NewPasswordLoginEntry.IsEnabled = false;


					SubmitButton.IsEnabled = false;

					break;
				case PageState.ValidatingConfirmationCodeWrongCode:
					HideActivity(TT.CONFIRMPHONE_WRONG_CODE.T(), false);

					PhoneLoginEntry.IsVisible = true;
					PhoneLoginEntry.IsEnabled = false;

					ConfirmCodeLoginEntry.IsVisible = true;
					ConfirmCodeLoginEntry.IsEnabled = true;

					NewPasswordLoginEntry.IsVisible = false;
					NewPasswordLoginEntry.IsEnabled = false;


					SubmitButton.IsEnabled = true;
					SubmitButton.Text = TT.CONFIRMPHONE_BUTTON_LABEL.T();
					ConfirmCodeEntry.Focus();
					break;
				case PageState.ValidatingConfirmationCodeFailed:
					HideActivity(TT.CONFIRMPHONE_ERROR_SEND_SMS_FORMAT.T().Format(PhoneNumber), false);

					PhoneLoginEntry.IsVisible = true;
					PhoneLoginEntry.IsEnabled = false;

					ConfirmCodeLoginEntry.IsVisible = true;
					ConfirmCodeLoginEntry.IsEnabled = true;

					NewPasswordLoginEntry.IsVisible = false;
					NewPasswordLoginEntry.IsEnabled = false;

					SubmitButton.IsEnabled = true;
					SubmitButton.Text = TT.CONFIRMPHONE_BUTTON_LABEL.T();
					ConfirmCodeEntry.Focus();
					break;
				// Locks the phone and code groups and opens only the password group.
				case PageState.EnteringNewPassword:
					HideActivity(TT.ENTER_NEW_PASSWORD.T(), true);

					PhoneLoginEntry.IsVisible = true;
					PhoneLoginEntry.IsEnabled = false;

					ConfirmCodeLoginEntry.IsVisible = true;
					ConfirmCodeLoginEntry.IsEnabled = false;

					NewPasswordLoginEntry.IsVisible = true;
					NewPasswordLoginEntry.IsEnabled = true;

					SubmitButton.IsEnabled = true;
					SubmitButton.Text = TT.RECOVERY_CHANGE_PASSWORD_BUTTON_LABEL.T();
					NewPasswordEntry.Focus();
					break;
				case PageState.ValidatingNewPasswordProcessing:
					await ShowActivity();

					PhoneLoginEntry.IsVisible = true;
					PhoneLoginEntry.IsEnabled = false;

					ConfirmCodeLoginEntry.IsVisible = true;
					ConfirmCodeLoginEntry.IsEnabled = false;

					NewPasswordLoginEntry.IsVisible = true;
					NewPasswordLoginEntry.IsEnabled = false;


					SubmitButton.IsEnabled = false;

					break;
				case PageState.ValidatingNewPasswordFailed:
					HideActivity(TT.ENTER_NEW_PASSWORD_ERROR.T(), false);

					PhoneLoginEntry.IsVisible = true;
					PhoneLoginEntry.IsEnabled = false;

					ConfirmCodeLoginEntry.IsVisible = true;
					ConfirmCodeLoginEntry.IsEnabled = false;

					NewPasswordLoginEntry.IsVisible = true;
					NewPasswordLoginEntry.IsEnabled = true;

					SubmitButton.Text = TT.RECOVERY_CHANGE_PASSWORD_BUTTON_LABEL.T();
					SubmitButton.IsEnabled = true;
					NewPasswordEntry.Focus();
					break;
				case PageState.ValidatingNewPasswordBadPassword:
					HideActivity(TT.ENTER_NEW_PASSWORD_ERROR.T(), false);

					PhoneLoginEntry.IsVisible = true;
					PhoneLoginEntry.IsEnabled = false;

					ConfirmCodeLoginEntry.IsVisible = true;
					ConfirmCodeLoginEntry.IsEnabled = false;

					NewPasswordLoginEntry.IsVisible = true;
					NewPasswordLoginEntry.IsEnabled = true;

					SubmitButton.Text = TT.RECOVERY_CHANGE_PASSWORD_BUTTON_LABEL.T();
					SubmitButton.IsEnabled = true;
					NewPasswordEntry.Focus();
					break;
				// Hides every form and relabels the button for login. The next submit goes to the
				// login page.
				case PageState.PasswordChandegSuccessfully:
					HideActivity(TT.PASSWORD_CHANGED.T(), true);

					PhoneLoginEntry.IsVisible = false;
					PhoneLoginEntry.IsEnabled = false;

					ConfirmCodeLoginEntry.IsVisible = false;
					ConfirmCodeLoginEntry.IsEnabled = false;

					NewPasswordLoginEntry.IsVisible = false;
					NewPasswordLoginEntry.IsEnabled = false;

					SubmitButton.Text = TT.LOGIN_BUTTON_LABEL_ENTER.T();
					SubmitButton.IsEnabled = true;
					SubmitButton.Focus();
					break;
			}

		}


		/// <summary>
		/// Each call performs one step for the current State. If validation fails, the state does
		/// not change, and the validator has already marked the field and, except for the code, set
		/// the hint.
		/// </summary>
		public async Task PerfomSubmit() {
			switch (State) {
				case PageState.EnteringPhone:
				case PageState.ValidatingPhoneUnregistered:
				case PageState.ValidatingPhoneFailed:
					if (ValidatePhoneNumber()) {
						await SetState(PageState.ValidatingPhoneProcessing);
						// Recovery proceeds only when IsPhoneUnique returns false, which means the
						// number already has an account. A true result leads to
						// ValidatingPhoneUnregistered. Any result that is neither true nor false
						// leads to ValidatingPhoneFailed.
						var ww = DependencyService.Get<ICellPhoneWebWork>();
						var check = await ww.IsPhoneUnique(PhoneNumber);
						if (check == false) {
							await SetState(PageState.SendingSMSProcessing);

							var sendResult = await ww.SendConfirmationCode(PhoneNumber, true);
							switch (sendResult.status) {
								case SendSMSResultStatus.Sent:
									await SetState(PageState.EnteringConfirmationCode);
									break;
								case SendSMSResultStatus.SentPreviusly:
									await SetState(PageState.EnteringConfirmationCode);
									// The hint is set after SetState because SetState's
									// HideActivity writes its own hint. In the other order this
									// message would be overwritten.
									SetHint(TT.CONFIRMPHONE_SMS_SENT_PREVIOUSLY_FORMAT.T().Format(PhoneNumber), true);
									break;
								case SendSMSResultStatus.NewCodeRequired:
									await SetState(PageState.EnteringPhone);
									SetHint(TT.CONFIRMPHONE_NEED_TO_RESEND.T(), false);
									break;
								case SendSMSResultStatus.LimitsExceeded:
									await SetState(PageState.EnteringPhone);
									SetHint(TT.CONFIRMPHONE_HINT_LIMITS_EXCEEDED.T(), false);
									break;
								case SendSMSResultStatus.ErrorSending:
									await SetState(PageState.EnteringPhone);
									SetHint(TT.CONFIRMPHONE_ERROR_SEND_SMS_FORMAT.T().Format(PhoneNumber), false);
									break;
							}
						}
						else if (check == true) {
							await SetState(PageState.ValidatingPhoneUnregistered);
						}
						else {
							await SetState(PageState.ValidatingPhoneFailed);
						}
					}
					break;
				// The code step may be retried from the wrong-code and failed states without going
				// back to the phone number.
				case PageState.EnteringConfirmationCode:
				case PageState.ValidatingConfirmationCodeWrongCode:
				case PageState.ValidatingConfirmationCodeFailed:
					if (ValidateCode()) {
						await SetState(PageState.ValidatingConfirmationCodeProcessing);
						// On a failed check the state is always
						// ValidatingConfirmationCodeWrongCode, whatever the reason for the
						// failure.
						var checkResult = await DependencyService.Get<ICellPhoneWebWork>().CheckConfirmationCode(PhoneNumber, Code);
						if (checkResult.success) {
							await SetState(PageState.EnteringNewPassword);
						}
						else {
							await SetState(PageState.ValidatingConfirmationCodeWrongCode);
						}
					}
					break;
				case PageState.EnteringNewPassword:
				case PageState.ValidatingNewPasswordFailed:
				case PageState.ValidatingNewPasswordBadPassword:
					if (ValidateNewPassword()) {
						await SetState(PageState.ValidatingNewPasswordProcessing);
						// Sends the phone number with the new password. A failed result leads to
						// ValidatingNewPasswordFailed, where the user can edit and submit again.
						var result = await DependencyService.Get<ICellPhoneWebWork>().ChangePassword(PhoneNumber, NewPassword);
						if (result.success) {
							await SetState(PageState.PasswordChandegSuccessfully);
						}
						else {
							await SetState(PageState.ValidatingNewPasswordFailed);
						}
					}
					break;
				case PageState.PasswordChandegSuccessfully:
					await AccountManager.ForceLoginPage(this, PhoneNumber);
					break;
			}

		}

		/// <summary>
		/// Builds PhoneNumber by prefixing "+7" to the trimmed entry. It does this before checking,
		/// so PhoneNumber holds the candidate even if the check fails.
		/// </summary>
		private bool ValidatePhoneNumber() {
			var number = PhoneEntry.Text.Trim();
			PhoneNumber = "+7" + number;
			// The prefix adds one digit, so 7–14 entered digits pass. For example, "1234567890"
			// becomes "+71234567890" (11 digits) and passes, while "123456" becomes "+7123456" (7
			// digits) and fails.
			var result = Regex.Match(PhoneNumber, @"^(\+?[0-9]{8,15})$").Success;
			PhoneLoginEntry.SetValid(result);
			if (!result) {
				SetHint(TT.REGISTRATION_PHONE_INVALID.T(), false);
			}
			return result;
		}

		private String Code { get; set; }

		/// <summary>
		/// Requires exactly four characters that parse as an Int32. "0123" passes, while "123" and
		/// "12a4" fail. Only the group is marked; no hint is set.
		/// </summary>
		private bool ValidateCode() {
			// A missing entry or null text becomes an empty string, which fails the check.
			Code = ConfirmCodeEntry?.Text ?? "";
			var result = (Int32.TryParse(Code, out _) && Code.Length == 4);
			ConfirmCodeLoginEntry.SetValid(result);
			return result;
		}

		private String NewPassword { get; set; }

		/// <summary>
		/// The only rule is a length of at least 6 characters. For example, "abc12" (5) is rejected
		/// with the too-short hint, and "abc123" is accepted.
		/// </summary>
		private bool ValidateNewPassword() {
			NewPassword = NewPasswordEntry?.Text ?? "";
			var result = NewPassword.Length >= 6;
			NewPasswordLoginEntry.SetValid(result);
			if (!result) {
				SetHint(TT.LOGIN_PASSWORD_TOO_SHORT.T(), false);
			}
			return result;
		}



		/// <summary>
		/// Every submit path, including the final login hand-off, goes through PerfomSubmit.
		/// </summary>
		private async void SubmitButton_Clicked(object sender, EventArgs e) {
			await PerfomSubmit();
		}

		/// <summary>
		/// Set for the duration of one tap handler so that repeated taps do nothing while an
		/// asynchronous step back or pop is still running.
		/// </summary>
		private bool IsBackTapped { get; set; }

		private async void TapGestureRecognizer_Tapped(object sender, EventArgs e) {

			if (IsBackTapped) {
				return;
			}
			IsBackTapped = true;

			// The page is closed only where there is no earlier step. In every other state a tap
			// moves one step back inside the page.
			if (!await StepBackState()) {
				// The modal stack is checked first. The page is removed without animation from
				// whichever stack holds it. If neither stack contains it, nothing is popped and
				// the flag is still cleared.
				if (Navigation.ModalStack.Contains(this)) {
					await Navigation.PopModalAsync(false);
				}
				else if (Navigation.NavigationStack.Contains(this)) {
					await Navigation.PopAsync(false);
				}
			}

			IsBackTapped = false;
		}

		private void Button_Clicked(object sender, EventArgs e) {
			_ = PhoneLoginEntry;
			_ = PhoneEntry;
			_ = ConfirmCodeLoginEntry;
			_ = ConfirmCodeEntry;
			_ = NewPasswordLoginEntry;
			_ = NewPasswordEntry;
			_ = State;
			_ = AllFormsStackLayout;
		}

		/// <summary>
		/// The states are ordered by step: phone check, SMS sending, code check, new password, then
		/// success. Each step has an entry state, a processing state and one or more retry states.
		/// </summary>
		private enum PageState {
			EnteringPhone,
			ValidatingPhoneProcessing,
			ValidatingPhoneUnregistered,
			ValidatingPhoneFailed,
			SendingSMSProcessing,
			SendingSMSFailed,
			EnteringConfirmationCode,
			ValidatingConfirmationCodeProcessing,
			ValidatingConfirmationCodeWrongCode,
			ValidatingConfirmationCodeFailed,
			EnteringNewPassword,
			ValidatingNewPasswordProcessing,
			ValidatingNewPasswordFailed,
			ValidatingNewPasswordBadPassword,
			PasswordChandegSuccessfully,
		}
	}
}
