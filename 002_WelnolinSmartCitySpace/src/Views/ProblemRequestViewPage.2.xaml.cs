using Welnolin.SmartCitySpace.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.CommunityToolkit.Effects;
using Microsoft.AppCenter.Analytics;
using Welnolin.SmartCitySpace.Localization;
using FFImageLoading.Svg.Forms;
using Welnolin.SmartCitySpace.Models;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Welnolin.SmartCitySpace.Helpers;
using Xamarin.Forms.PlatformConfiguration.TizenSpecific;
using Xamarin.Forms.PlatformConfiguration;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;

namespace Welnolin.SmartCitySpace.Views
{
    [QueryProperty(nameof(ObjectId), "id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProblemRequestViewPage : ContentPage, IRefreshableView
    {
        private DataTemplate imageItemTemplate;

        /// <summary>
        /// The template is built once on first use and reused for every photo after that.
        /// </summary>
        private DataTemplate ImageItemTemplate => imageItemTemplate ?? (imageItemTemplate = new DataTemplate(CreateImageItem));

        private View CreateImageItem()
        {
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
            // The tapped item itself becomes the command parameter, so the handler receives the
            // same source the thumbnail shows.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            // Each thumbnail's BindingContext is its own image source, so the command is read from
            // the page's root element instead; without the explicit source the binding would look
            // for ViewImage on the image item.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewImage", source: root));
            image.GestureRecognizers.Add(tap);

            // The 1:1 crop ratios square the picture before rounding, so every thumbnail has the
            // same shape whatever the photo's proportions.
            image.Transformations.Add(new RoundedTransformation
            {
                Radius = 10,
                BorderSize = 1,
                BorderHexColor = "#CCCCCC",
                CropWidthRatio = 1,
                CropHeightRatio = 1
            });

            // The right margin spaces neighbouring thumbnails 10 units apart.
            var grid = new Grid { Margin = new Thickness(0, 0, 10, 0) };
            grid.Children.Add(image);

            return new ContentView { Content = grid };
        }
    }
}
