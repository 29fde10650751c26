/*
 * Marketplace service page that takes its view model from the binding context each time it
 * appears, then calls an empty Refresh. Both list handlers clear the selection after a tap or
 * pick, so rows do not stay highlighted.
 */
using FFImageLoading.Work;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.ViewModels.Marketplace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Marketplace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketplaceServiceViewPage : ContentPage , IRefreshableView
    {
        public MarketplaceServiceViewModel viewModel { get; set; }

        public MarketplaceServiceViewPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The cast throws if the BindingContext was set to some other type.
            viewModel = (MarketplaceServiceViewModel) BindingContext;
            Refresh();
        }

        private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            // Manually deselect item
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// IRefreshableView member; with no body, its call in OnAppearing does nothing.
        /// </summary>
        public void Refresh()
        {
        }

        private async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null raises ItemSelected again with a null item; this check
            // ends that second call.
            if (e.SelectedItem == null)
                return;
            ((ListView)sender).SelectedItem = null;
        }

    }
}
