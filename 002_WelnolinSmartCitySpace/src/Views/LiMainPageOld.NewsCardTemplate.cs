/*
 * Builds the item template for the CarouselNews carousel in code, but only when the Default theme
 * is selected; otherwise the constructor leaves the carousel's template as it already is. Each
 * item becomes a tappable card: a rounded, clipped frame stacking the news image, a translucent
 * dark overlay and the centred title, with taps forwarded to a command on the page's view model.
 */
using FFImageLoading.Forms;
using Octane.Xamarin.Forms.VideoPlayer;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Helpers;
using Welnolin.SmartCitySpace.Helpers.Settings;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Resources;
using Welnolin.SmartCitySpace.ViewModels;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiMainPageOld : ContentPage, IRefreshableView
    {
        public LiMainPageOld()
        {
            // Must run first, because the template below refers to newsList and CarouselNews,
            // which are created by the loaded XAML.
            InitializeComponent();

            if (Settings.Theme == "Default")
            {
                var newsCardTemplate = new DataTemplate(() =>
                {
                    var newsTap = new TapGestureRecognizer
                    {
                        NumberOfTapsRequired = 1
                    };
                    // Passes the tapped news item itself as the command parameter, since "." binds
                    // to the card's own BindingContext.
                    newsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                    // Inside a template the BindingContext is the item, so the command is looked
                    // up through newsList's BindingContext instead.
                    newsTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                        path: "BindingContext.OpenNewsCommand",
                        source: newsList));

                    Grid card = new Grid
                    {
                        ColumnDefinitions = {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                        },
                        GestureRecognizers = { newsTap }
                    };
                    // Width comes from the dynamic resource named "NewsHeight", so changing that
                    // resource at runtime resizes every card.
                    card.SetDynamicResource(VisualElement.WidthRequestProperty, "NewsHeight");

                    var newsImage = new CachedImage
                    {
                        Aspect = Aspect.AspectFill,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        DownsampleToViewSize = true,
                        Margin = 0
                    };
                    // DownsampleToViewSize, set just above, decodes the image at the rendered size
                    // instead of full resolution.
                    newsImage.SetBinding(CachedImage.SourceProperty, "ImageUrl");

                    var newsTitle = new Label
                    {
                        TextColor = Color.White,
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        LineBreakMode = LineBreakMode.WordWrap,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        LineHeight = 0.85
                    };
                    // Binds to TitleEllipsized rather than a raw title, so the item supplies the
                    // shortened text.
                    newsTitle.SetBinding(Label.TextProperty, "TitleEllipsized");

                    // IsClippedToBounds makes the 5-unit corner radius also clip the image and
                    // overlay.
                    Frame fold = new Frame
                    {
                        Padding = 0,
                        CornerRadius = 5,
                        IsClippedToBounds = true,
                        HorizontalOptions = LayoutOptions.Start,
                        Content = new Grid
                        {
                            Padding = 0,
                            Margin = 0,
                            Children = {
                                newsImage,
                                new BoxView
                                {
                                    BackgroundColor = Color.Black,
                                    Opacity = 0.35
                                },
                                newsTitle
                            }
                        }
                    };

                    // Children in the inner grid share one cell and later ones draw on top, so the
                    // order image, 35%-opaque black box, title keeps the white text readable.
                    card.Children.Add(new Grid { Children = { fold } });

                    return card;
                });

                CarouselNews.ItemTemplate = newsCardTemplate;
            }
        }
    }
}
