using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Model.Models;
using Welnolin.SmartCitySpace.Services.Impl;
using Welnolin.SmartCitySpace.Styles;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.Views.Behaviours;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [QueryProperty(nameof(ObjectId), "id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillsPaymentsPage : ContentPage
    {
        bool isTapped = false;
        public string ObjectId
        {
            get;
            set;
        }

        public AccountViewModel ViewModel { get; set; }

        public BillsPaymentsPage()
        {
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            var billList = new List<Bills>();

            if (App.Model.SelectedAccount != null)
            {
                ViewModel = new AccountViewModel();
                this.BindingContext = ViewModel;

                string uri = "accounts/" + App.Model.SelectedAccount.ObjectId + "/bills";
                HttpHelper<List<Bills>> httpHelper = new HttpHelper<List<Bills>>();

                billList.AddRange(await httpHelper.Get(uri));

                this.billsListView.ItemsSource = billList;
            
                // The selected account's transactions are replaced on every appearance, so
                // returning to the page reloads the payment history instead of appending to it.
                App.Model.SelectedAccount.Transactions = new List<Transaction>();

                uri = "accounts/" + App.Model.SelectedAccount.ObjectId + "/payments";
                HttpHelper<List<Transaction>> httpHelper1 = new HttpHelper<List<Transaction>>();

                App.Model.SelectedAccount.Transactions.AddRange(await httpHelper1.Get(uri));
                // The footer is added after the payments are loaded and before the list is bound.
                ViewModel.AddFooter();
                this.paymentsListView.ItemsSource = App.Model.SelectedAccount.Transactions;
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            List<IValidationBehavior> validationResults = ValidationHelper.CheckValidation(this.email);
            
            foreach (var item in validationResults)
            {
                if(!item.IsValid)
                {
                    await DisplayAlert(Text.Get(TT.INFORMATION, Lan.CURRENT), item.ValidationMessage, "OK");
                    return;
                }
            }
            // Only reached when every validation result on the e-mail field passed; the first
            // failing result shows its message and stops.
            if(!ViewModel.IsPaymentAvailable)
            {
                await DisplayAlert(Text.Get(TT.INFORMATION, Lan.CURRENT), Text.Get(TT.PAYMENT_IS_NOT_AVAILABLE, Lan.CURRENT), "OK");
                return;
            }

            EnterAdvancedPaymentAmountPage page = new EnterAdvancedPaymentAmountPage();

            // The payment page shares this page's view model, so it sees the same account state;
            // this assumes OnAppearing has already set BindingContext, which happens only when an
            // account is selected.
            page.BindingContext = (AccountViewModel)this.BindingContext;

            await Navigation.PushAsync(page);
        }

        void BillsTabHeader_Toggled(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            // Each header's toggle shows its own tab and hides the other; only the header being
            // switched on re-syncs both switches, so switching a header off flips the tabs without
            // touching the other header.
            this.billsTab.IsVisible = e.Value;
            this.paymentsTab.IsVisible = !e.Value;
            if (e.Value)
            {
                this.billsTabHeader.IsToggled = true;
                this.paymentsTabHeader.IsToggled = false;
            }
        }

        void PaymentsTabHeader_Toggled(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            this.billsTab.IsVisible = !e.Value;
            this.paymentsTab.IsVisible = e.Value;
            if (e.Value)
            {
                this.billsTabHeader.IsToggled = false;
                this.paymentsTabHeader.IsToggled = true;
            }
        }

        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The flag blocks a second tap from pushing another payment page while the first push
            // is still awaiting; the finally clears it even if the push throws.
            if (isTapped)
                return;

            try
            {
                isTapped = true;

                EnterAdvancedPaymentAmountPage page = new EnterAdvancedPaymentAmountPage();

                page.BindingContext = ViewModel;

                await Navigation.PushAsync(page);
            }
            finally
            {
                isTapped = false;
            }
        }
    }
}
