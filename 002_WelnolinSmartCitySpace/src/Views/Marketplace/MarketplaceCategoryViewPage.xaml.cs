using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Marketplace
{
    /// <summary>
    /// Services of one category; the caller sets the title and a MarketplaceCategoryViewModel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketplaceCategoryViewPage : ContentPage
    {
        public MarketplaceCategoryViewPage()
        {
            InitializeComponent();
        }
    }
}
