using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Utils;
using Welnolin.SmartCitySpace.ViewModels.Marketplace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Marketplace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketplaceCategoryListPage : ContentPage, IRefreshableView
    {
        public MarketplaceCategoryListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the template for address entries: centred text capped at two lines. Each call
        /// returns a new DataTemplate whose factory makes a fresh Label per item.
        /// </summary>
        private static DataTemplate CreateAddressTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    MaxLines = 2,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start
                };
                // Binds by path name, so each item's binding context must expose an Address
                // property; without one the label stays empty.
                label.SetBinding(Label.TextProperty, "Address");
                // A dynamic resource, so the text colour follows later changes to the
                // BarShellTextColor resource, such as a theme switch.
                label.SetDynamicResource(Label.TextColorProperty, "BarShellTextColor");
                return label;
            });
        }
    }
}
