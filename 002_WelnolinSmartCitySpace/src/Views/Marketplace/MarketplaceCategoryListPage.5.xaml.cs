using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;
using Microsoft.AppCenter.Analytics;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Marketplace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketplaceCategoryListPage : ContentPage, IRefreshableView
    {
        /// <summary>
        /// Builds the row template for the offer list: picture in the left column, title in the
        /// stretching middle column, price on the right.
        /// </summary>
        private DataTemplate CreateSearchResultItemTemplate()
        {
            // The factory runs once per created row, so every row gets its own grid, gesture and
            // bindings.
            return new DataTemplate(() =>
            {
                // Only the middle column is Star, so a long title wraps within up to three lines
                // while picture and price keep their natural width.
                var grid = new Grid
                {
                    Padding = new Thickness(5),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };

                // The tap is on the whole grid, so a tap anywhere in the row opens the offer.
                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The row's binding context is the offer itself, so the command is found through
                // the list view's context; CommandParameter "." passes the tapped offer.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.CategoryList.OpenServiceCommand", source: searchResultsView));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tap);

                // Clipping lets the five-unit corner radius round the picture.
                var frame = new Frame
                {
                    CornerRadius = 5,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true
                };
                Grid.SetColumn(frame, 0);

                var image = new Image
                {
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 75,
                    WidthRequest = 75
                };
                image.SetBinding(Image.SourceProperty, new Binding("ImageUrl"));
                frame.Content = image;
                grid.Children.Add(frame);

                var titleLabel = new Label
                {
                    FontSize = 16,
                    MaxLines = 3
                };
                titleLabel.SetBinding(Label.TextProperty, new Binding("TitleEllipsized"));
                titleLabel.SetDynamicResource(VisualElement.StyleProperty, "LabelBold");
                Grid.SetColumn(titleLabel, 1);
                grid.Children.Add(titleLabel);

                var priceLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalOptions = LayoutOptions.End
                };
                priceLabel.SetBinding(Label.TextProperty, new Binding("PriceAsString"));
                priceLabel.SetDynamicResource(VisualElement.StyleProperty, "LabelBold");
                Grid.SetColumn(priceLabel, 2);
                grid.Children.Add(priceLabel);

                return grid;
            });
        }
    }
}
