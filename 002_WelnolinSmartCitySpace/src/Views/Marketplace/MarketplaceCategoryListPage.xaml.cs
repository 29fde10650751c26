using Welnolin.SmartCitySpace.Models.Marketplace;
using Welnolin.SmartCitySpace.ViewModels.Marketplace;
using Welnolin.SmartCitySpace.Views.CommonControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Marketplace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketplaceCategoryListPage : ContentPage, IRefreshableView
    {
		public MarketplaceMainViewModel viewModel { get; set; }

        public MarketplaceCategoryListPage()
        {
            InitializeComponent();
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// The cast throws if BindingContext is not a MarketplaceMainViewModel, and viewModel
			// is null while the context is null.
			viewModel = (MarketplaceMainViewModel)BindingContext;

			Refresh();
		}

		private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			// Taps still fire with a null item; there is nothing to clear then.
			if (e.Item == null)
				return;

			//Deselect Item
			((ListView)sender).SelectedItem = null;
		}
		public void Refresh()
		{
		}

		private async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{

			// Setting SelectedItem to null below raises ItemSelected again with a null item; this
			// check stops that second call.
			if (e.SelectedItem == null)
				return;

			//Deselect Item
			((ListView)sender).SelectedItem = null;
		}
	}
}
