/*
 * Collects a payment amount and email for the bound account, posts them to the payment web
 * service, then opens the URL the service returns. The page takes its AccountViewModel from
 * BindingContext when it appears, so the caller must set that first. Each payment-option button
 * carries a PaymentOption as its binding context. A click validates the inputs, works out the
 * amount, posts the payment and opens the result as the option's OpenWithType says.
 */
using Welnolin.SmartCitySpace.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EnterAdvancedPaymentAmountPage : ContentPage
	{
		public AccountViewModel ViewModel { get; set; }

		public EnterAdvancedPaymentAmountPage ()
		{
			InitializeComponent ();
			ViewModel = new AccountViewModel ();
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			// Replaces the instance made in the constructor. A BindingContext of any other type
			// makes this cast throw.
			ViewModel = (AccountViewModel)BindingContext;

			amountFloatingLabelEntry.Focus ();
		}

		private async void Button_Clicked ( object sender, EventArgs e )
		{
			Button button = ( Button ) sender;
			// The clicked button's own binding context says which payment option was chosen.
			var selectedPaymentOption = button.BindingContext as WebWork.PaymentOption;

			if ( selectedPaymentOption == null )
			{
				await Application.Current.MainPage.DisplayAlert(
					Localization.Text.Get ( Localization.TT.MESSAGE ),
					Localization.Text.Get ( Localization.TT.ERROR_HAS_OCCURRED ),
					Localization.Text.Get ( Localization.TT.CLOSE ) );
				return;
			}

			// Checks the email and amount fields, and the first failing check stops the payment
			// with its message.
			var isValidList = Behaviours.ValidationHelper.CheckValidation ( this.email, this.amountFloatingLabelEntry );
			foreach ( var isValidItem in isValidList )
			{
				if ( !isValidItem.IsValid )
				{
					await DisplayAlert (
						Localization.Text.Get ( Localization.TT.INFORMATION ),
						isValidItem.ValidationMessage,
						"OK" );

					return;
				}
			}

			var amountInPage = 0.0;

			if ( !string.IsNullOrEmpty ( this.ViewModel.UserPaymentAmount ) )
            {
				if ( Parsers.TryParseDecimal ( this.ViewModel.UserPaymentAmount, out var amountDecimal ) )
				{
					amountInPage = Convert.ToDouble ( amountDecimal );
				}
			}
            else
            {
				// Without a typed amount, a debt is paid off: Account.Amount = -150 gives 150,
				// while 20 gives 0.
				amountInPage = this.ViewModel.Account.Amount < 0 ? -this.ViewModel.Account.Amount : 0;

			}

			// A zero result, including from an amount that fails to parse, ends the click with no
			// message.
			if ( amountInPage > 0.0 )
			{
				WebWork.PaymentUserData paymentUserData = new WebWork.PaymentUserData
				{
					AccountIdentity = ViewModel.Account.Id,
					Amount = Convert.ToDecimal ( amountInPage ),
					Email = email.Text,
					LanguageCode = "ru",
					PaymentDeviceType = "ANDROID",
					Token = selectedPaymentOption.Token
				};
				var webWork = DependencyService.Get<WebWork.IAdvancedPaymentWebWork> ();
				var paymentData   = await webWork.PostUserPayment ( paymentUserData );
				if ( paymentData == null || string.IsNullOrWhiteSpace ( paymentData.ExternalURL ) )
				{
					await Application.Current.MainPage.DisplayAlert (
						Localization.Text.Get ( Localization.TT.MESSAGE ),
						Localization.Text.Get ( Localization.TT.DATA_RETRIEVING_ERROR ),
						Localization.Text.Get ( Localization.TT.CLOSE ) );
					await Application.Current.MainPage.Navigation.PopAsync();
				}
				else
				{
                    // An OpenWithType other than these three leaves the URL unopened.
                    if ( selectedPaymentOption.OpenWithType == "BROWSER" )
                    {
						await Xamarin.Essentials.Browser.OpenAsync(paymentData.ExternalURL);
                    }
                    else
					if ( selectedPaymentOption.OpenWithType == "LAUNCHER" )
					{
						await Xamarin.Essentials.Launcher.OpenAsync(paymentData.ExternalURL);
					}
                    else
					if ( selectedPaymentOption.OpenWithType == "CUSTOM")
                    {
						var payAdvancedPage = new AdvancedPaymentWebViewPage();
						// The web view page receives the payment URL as its binding context.
						payAdvancedPage.BindingContext = paymentData.ExternalURL;
						await Navigation.PushAsync ( payAdvancedPage );
					}
				}
			}
		}
	}
}
