/*
 * Xamarin.Forms page that, each time it appears, takes its view model from the binding context and
 * then calls Refresh.
 */
using Welnolin.SmartCitySpace.ViewModels.Marketplace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Marketplace
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketplaceUserOrderDetailPage : ContentPage, IRefreshableView
    {
        public MarketplaceUserOrderDetailViewModel viewModel { get; set; }

        public MarketplaceUserOrderDetailPage()
        {
            InitializeComponent();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // BindingContext must hold this view model type by now, or the cast throws
            // InvalidCastException; a null context leaves viewModel null.
            viewModel = (MarketplaceUserOrderDetailViewModel)BindingContext;
            Refresh();
        }
        public void Refresh()
        {

        }
    }
}
