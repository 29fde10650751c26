/*
 * Shows the account's bill history in a list, reloading account data whenever the page appears and
 * clearing row selection after taps.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillingHistoryPage : ContentPage
    {
        public AccountViewModel viewModel { get; set; }
        public BillingHistoryPage()
        {
            InitializeComponent();

            BindingContext = viewModel = new AccountViewModel();
            // The list holds the BillHistories collection that exists right after the view model
            // is built.
            MyListView.ItemsSource = viewModel.Account.BillHistories;

            Title = "Уведомления";
            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so data reloads each time the page returns.
            viewModel.LoadAccountCommand.Execute(null);
        }

        void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // Tapped events without an item are ignored; otherwise selection is cleared so the row
            // highlight disappears.
            if (e.Item == null)
                return;

            ((ListView)sender).SelectedItem = null;
        }
    }
}
