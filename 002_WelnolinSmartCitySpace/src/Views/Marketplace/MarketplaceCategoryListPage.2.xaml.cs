using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Marketplace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketplaceCategoryListPage : ContentPage, IRefreshableView
    {
    }
}
