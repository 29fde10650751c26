/*
 * Lists the bill accounts of one property, taken from the page's BindingContext as a Realty, and
 * opens a payment page for a tapped account. On appearing, the property goes to the view model,
 * bills load only if its Accounts list is empty, then the list is bound and the title shows the
 * address. A tap pushes BillsPaymentsPage with its own AccountViewModel.
 */
using Welnolin.SmartCitySpace.ViewModels;
using System;
using Welnolin.SmartCitySpace.Models;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BillsListPage : ContentPage
	{
		public BillsListViewModel viewModel { get; set; }

		public BillsListPage ()
		{
			InitializeComponent ();
			viewModel = new BillsListViewModel();
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			// The BindingContext must be a Realty before the page appears, since the title is read
			// from this property's Address.
			viewModel.PropertyObject = BindingContext as Realty;
			// Skipping the load when accounts already exist keeps the list as it was when
			// returning from the payment page.
			if (viewModel.Accounts.Count == 0) {
				viewModel?.LoadBills ();
			}
			MyListView.ItemsSource = viewModel.Accounts;
			Title = viewModel.PropertyObject.Address;
		}

		async void Handle_ItemTapped (object sender, ItemTappedEventArgs e) {
			if (e.Item == null)
				return;

            ((ListView)sender).SelectedItem = null;
			// Realty change is turned off so the payment page stays on this property.
			var accountViewModel = new AccountViewModel();
			accountViewModel.IsRealtyChangeEnabled = false;
			accountViewModel.Account = (Account)e.Item;
			accountViewModel.SelectedRealty = viewModel.PropertyObject;
            var billsPaymentPage = new BillsPaymentsPage();
            billsPaymentPage.BindingContext = accountViewModel;
            await Navigation.PushAsync(billsPaymentPage);
		}
	}
}
