/*
 * Shows a payment page in a web view for the account bound as the page's context. Each time the
 * page appears, it works out the amount to pay and asks the payment web service for a URL. It then
 * either loads that URL or reports an error and navigates back.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.WebWork;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.Localization;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentWebViewPage : ContentPage
    {
        public AccountViewModel ViewModel { get; set; }

        public PaymentWebViewPage()
        {
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Without an AccountViewModel context, nothing is computed or loaded.
            ViewModel = BindingContext as AccountViewModel;

            if (ViewModel == null)
                return;

            double amount = 0;

            // A user-entered amount takes priority over the account balance; if it fails to parse,
            // amount stays 0 and no payment is started.
            if (!string.IsNullOrEmpty(ViewModel.UserPaymentAmount))
            {
                if (Parsers.TryParseDecimal(ViewModel.UserPaymentAmount, out decimal val))
                    amount = Convert.ToDouble(val);
            }
            else
            {
                // A negative balance is taken as the sum owed, so -25 gives 25; a zero or positive
                // balance gives 0.
                if (ViewModel.Account.Amount < 0)
                    amount = -ViewModel.Account.Amount;
                else
                    amount = 0;
            }

            if (amount > 0)
            {
                PaymentResponse response = await DependencyService.Get<IPaymentWebWork>().GetPaymentURL(ViewModel.Account.AccountNumber, amount, ViewModel.Email);

                // On failure the user is alerted and the page is popped from the main page's
                // navigation stack.
                if (!response.Success)
                {
                    await Application.Current.MainPage.DisplayAlert(
                        Text.Get(TT.MESSAGE, Lan.CURRENT),
                        Text.Get(TT.DATA_RETRIEVING_ERROR, Lan.CURRENT),
                        Text.Get(TT.CLOSE, Lan.CURRENT));

                    await Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    webView.Source = response.URL;
                    webView.Navigating += WebView_Navigating;
                    webView.Navigated += WebView_Navigated;
                }
            }
        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
        }

        private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
        }
    }
}
