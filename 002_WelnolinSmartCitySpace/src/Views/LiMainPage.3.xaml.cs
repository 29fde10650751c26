using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnolin.SmartCitySpace.ViewModels;
using FFImageLoading.Forms;
using Welnolin.SmartCitySpace.Views.RealtyView;
using Welnolin.SmartCitySpace.Models.Cities;
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Services;
using PanCardView.Controls;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiMainPage : ContentPage, IRefreshableView
    {
        public LiMainPage()
        {
            InitializeComponent();

            newsList1.ItemTemplate = CreateNewsItemTemplate();
        }

        private DataTemplate CreateNewsItemTemplate()
        {
            // The factory runs once per realized card, so every card gets its own views and tap
            // recognizer; nothing here is shared between items.
            return new DataTemplate(() =>
            {
                var root = new Grid();
                // Width follows the page resource named "NewsHeight" dynamically, so changing that
                // resource later resizes existing cards too.
                root.SetDynamicResource(VisualElement.WidthRequestProperty, "NewsHeight");
                root.ColumnDefinitions.Add(new ColumnDefinition());

                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // The command is bound on the list's BindingContext (the page view model), not the
                // item's, because each card's BindingContext is the news item itself; the item
                // goes along as the parameter via "." above.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenNewsCommand", source: newsList1));
                root.GestureRecognizers.Add(tap);

                var container = new Grid();

                // IsClippedToBounds makes the rounded corners also cut the image and shade.
                var frame = new Frame
                {
                    Padding = new Thickness(0),
                    CornerRadius = 5,
                    HasShadow = false,
                    IsClippedToBounds = true,
                    HorizontalOptions = LayoutOptions.Start
                };

                var content = new Grid
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0)
                };

                // DownsampleToViewSize decodes the picture at card size rather than full
                // resolution, keeping memory low for long lists.
                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    DownsampleToViewSize = true,
                    Margin = new Thickness(0)
                };
                Grid.SetColumn(image, 0);
                image.SetBinding(CachedImage.SourceProperty, new Binding("ImageUrl"));
                content.Children.Add(image);

                // Added after the image so it draws on top, darkening the picture at 35% so the
                // white title stays readable.
                var shade = new BoxView
                {
                    BackgroundColor = Color.Black,
                    Opacity = 0.35
                };
                content.Children.Add(shade);

                // Added last so the text sits above both the image and the shade.
                var title = new Label
                {
                    TextColor = Color.White,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineHeight = 0.85
                };
                title.SetBinding(Label.TextProperty, new Binding("TitleEllipsized"));
                Grid.SetColumn(title, 0);
                content.Children.Add(title);

                frame.Content = content;
                container.Children.Add(frame);
                root.Children.Add(container);

                return root;
            });
        }
    }
}
