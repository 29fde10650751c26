/*
 * Marketplace order page that adopts its binding context as the order view model each time it
 * appears, then calls its refresh hook; tapping or selecting a list row only clears the selection.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels.Marketplace;

namespace Welnolin.SmartCitySpace.Views.Marketplace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketplaceUserOrderPage : ContentPage, IRefreshableView
    {
        public MarketplaceNewUserOrderViewModel viewModel { get; set; }

        public MarketplaceUserOrderPage()
        {
            InitializeComponent();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The cast throws if the binding context is another type, and a null context leaves
            // viewModel null.
            viewModel = (MarketplaceNewUserOrderViewModel)BindingContext;
            Refresh();
        }


        private async void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            ((ListView)sender).SelectedItem = null;
        }


        public void Refresh()
        {
        }

        private async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises ItemSelected again with a null item, which this
            // check returns on.
            if (e.SelectedItem == null)
                return;
            ((ListView)sender).SelectedItem = null;
        }
    }
}
