/*
 * Runs a registration screen that takes a phone number as local digits behind a fixed "+7" prefix,
 * plus a password. It checks both, asks a web service whether the number is unique, and opens a
 * confirmation page with both values when it is. OnAppearing pre-fills the phone entry from
 * PhoneNumber and picks which entry gets focus. While the uniqueness call runs, the form is
 * disabled and the hint label gives way to an activity indicator.
 */
using Welnolin.SmartCitySpace;
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.UserView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegistrationPage : ContentPage
	{
		/// <summary>
		/// Characters a username may contain in Validation, including '+' and '@'.
		/// </summary>
		private static readonly char[] UsernameLegalChars =
		 "1234567890_qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM+@".ToCharArray();
		public string PhoneNumber { get; set; }
		private string Password { get; set; }


		public RegistrationPage()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();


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
		}


		public bool SetPhoneNumber(string number)
		{
			// The number must start with "+7" and match an optional plus and 8 to 15 digits. For
			// example, "+79001234567" passes and the entry gets "9001234567"; CheckNumber later
			// puts the "+7" back.
			if (!string.IsNullOrWhiteSpace(number) && number.StartsWith("+7") && Regex.Match(number, @"^(\+?[0-9]{8,15})$").Success)
			{
				PhoneEntry.Text = number.Substring(2);
				return true;
			}
			return false;
		}


		private bool Validation(string username, string password)
		{
			// When both fields are blank, the hint goes back to its default Valid state and the
			// result is still false.
			if (string.IsNullOrWhiteSpace(username) && string.IsNullOrWhiteSpace(password))
			{
				return NotificatinMessage();
			}

			if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
			{
				return NotificatinMessage(Text.Get(TT.VALIDATION_FAILED_ENTER_USERNAME_AND_PASSWORD, Lan.CURRENT));
			}

			// A null username makes the left side null, so ?? true counts it as a failure.
			if (!username?.IsConsistOf(UsernameLegalChars) ?? true)
			{
				return NotificatinMessage(Text.Get(TT.VALIDATION_FAILED_USERNAME_ILEGAL_CHAR, Lan.CURRENT));
			}

			if (!(password.Length >= 6))
			{
				return NotificatinMessage(Text.Get(TT.VALIDATION_FAILED_SHORT_PASSWORD, Lan.CURRENT));
			}

			return true;
		}

		/// <summary>
		/// An empty message shows the default hint as Valid, and any other message shows as
		/// Invalid. It returns returnValue (false by default), so callers can return its result
		/// directly as a failed check.
		/// </summary>
		private bool NotificatinMessage(string message = "", bool returnValue = false)
		{
			if (string.IsNullOrWhiteSpace(message))
			{
				HintLabel.Text = TT.REGISTRATION_HINT.T();
				VisualStateManager.GoToState(HintLabel, "Valid");
			}
			else
			{
				HintLabel.Text = message;
				VisualStateManager.GoToState(HintLabel, "Invalid");
			}
			return returnValue;
		}

		private bool CheckNumber()
		{
			var newPhoneMumber = PhoneEntry.Text.Trim();
			// The prefix is always added to the trimmed entry text, so ten local digits become a
			// 12-character number that fits the 8 to 15 digit pattern.
			PhoneNumber = "+7" + newPhoneMumber;
			var result = Regex.Match(PhoneNumber, @"^(\+?[0-9]{8,15})$").Success;
			if (!result)
			{
				NotificatinMessage(TT.REGISTRATION_PHONE_INVALID.T());
				PhoneLoginEntry.SetValid(result);
			}
			return result;
		}

		private bool CheckPassword()
		{
			Password = PasswordEntry?.Text ?? "";
			var result = Password.Length >= 6;
			PasswordLoginEntry.SetValid(result);
			return result;
		}


		private async void SubmitButton_Clicked(object sender, EventArgs e)
		{
			AllFormsStackLayout.IsEnabled = false;
			// The non-short-circuit & runs both checks, so the password entry is marked even when
			// the phone check fails.
			if (CheckNumber() & CheckPassword())
				await CheckPhoneAndConfirmIt();
			AllFormsStackLayout.IsEnabled = true;
		}


		private async System.Threading.Tasks.Task CheckPhoneAndConfirmIt()
		{
			try
			{
				await HintLabel.FadeTo(0);
				ActivityIndicator.IsRunning = true;
				await ActivityIndicator.FadeTo(1);

				// true means the number is free and false means it is taken; null is handled as a
				// failed request.
				bool? isUnique = await DependencyService.Get<ICellPhoneWebWork>().IsPhoneUnique(PhoneNumber);

				if (isUnique == true)
					await Shell.Current.Navigation.PushModalAsync(new ConfirmPhonePage() { PhoneNumber = PhoneNumber, Password = Password }, false);
				else if (isUnique == false)
					await DisplayAlert(string.Empty, TT.PHONENUMBER_ALREADY_EXISTS.T(), TT.OK.T());
				else
					await DisplayAlert(string.Empty, TT.ERROR_HAS_OCCURRED.T(), TT.OK.T());
			}
			catch (Exception e) { App.RegisterException(e); }
			finally
			{
				// The finally block resets opacity directly, so the hint returns even if the
				// service call throws.
				ActivityIndicator.IsRunning = false;
				ActivityIndicator.Opacity = 0;
				HintLabel.Opacity = 1;
			}
		}


		private void EyeButton_Clicked(object sender, EventArgs e)
		{
			PasswordEntry.IsPassword = !PasswordEntry.IsPassword;
		}


		/// <summary>
		/// Stops a second back tap from popping again while the first pop is still awaited.
		/// </summary>
		private bool IsBackTapped { get; set; }
		private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			if (IsBackTapped)
				return;
			IsBackTapped = true;

			// The page is removed from the modal stack if it is there, and otherwise from the
			// navigation stack.
			if (Navigation.ModalStack.Contains(this))
				await Navigation.PopModalAsync(false);
			else if (Navigation.NavigationStack.Contains(this))
				await Navigation.PopAsync(false);
			IsBackTapped = false;
		}

		private async void helpButton_Clicked(object sender, EventArgs e)
		{
			await Navigation.PushModalAsync(new RegistrationHelp());
		}
	}
}
