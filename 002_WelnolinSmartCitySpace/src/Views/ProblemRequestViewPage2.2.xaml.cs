using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [QueryProperty(nameof(ObjectId), "id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProblemRequestViewPage2 : ContentPage, IRefreshableView
    {
        private DataTemplate CreateImageItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // DownsampleToViewSize decodes each image at about 100 by 100 instead of full
                // size.
                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    DownsampleToViewSize = true,
                    HeightRequest = 100,
                    WidthRequest = 100
                };
                image.SetBinding(CachedImage.SourceProperty, ".");

                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // Binding to "." passes the tapped item's own source value to ViewImage.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                // The item's BindingContext is the image itself, so the command is looked up on
                // the page-level context via root rather than on the item.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewImage", source: root));
                image.GestureRecognizers.Add(tap);

                // Crop ratios of 1 by 1 make the rounded thumbnail square before the 10-unit
                // corner radius and 1-pixel border are drawn.
                image.Transformations.Add(new RoundedTransformation
                {
                    Radius = 10,
                    BorderSize = 1,
                    BorderHexColor = "#CCCCCC",
                    CropWidthRatio = 1,
                    CropHeightRatio = 1
                });

                // The right margin of 10 spaces neighbouring thumbnails apart.
                var grid = new Grid { Margin = new Thickness(0, 0, 10, 0) };
                grid.Children.Add(image);

                return new ContentView { Content = grid };
            });
        }
    }
}
