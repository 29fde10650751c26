/*
 * Builds, in code, the view for one news item: a tappable grid holding a rounded frame in which an
 * image, a dark overlay and a centered title are stacked. The image and title come from the item's
 * ImageUrl and TitleEllipsized fields through bindings, and a tap sends the item itself to a
 * command on the list's binding context.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views {
	
	
	public partial class LiMainPage : global::Xamarin.Forms.ContentPage, IRefreshableView {
		
		private object LoadNewsItemTemplate() {
            var newsItemGrid = new Grid();
            // The width follows the "NewsHeight" dynamic resource, so it updates if that resource
            // is replaced at run time.
            newsItemGrid.SetDynamicResource(VisualElement.WidthRequestProperty, "NewsHeight");
            newsItemGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var tapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The "." path passes the whole bound item as the command parameter.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            // The command is resolved from newsList's BindingContext rather than from the item's
            // own context.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.OpenNewsCommand", source: newsList));
            newsItemGrid.GestureRecognizers.Add(tapGestureRecognizer);

            var image = new CachedImage {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                DownsampleToViewSize = true,
                Margin = new Thickness(0)
            };
            Grid.SetColumn(image, 0);
            image.SetBinding(CachedImage.SourceProperty, new Binding("ImageUrl"));

            // A black box at 35% opacity dims the image behind the white title.
            var overlay = new BoxView {
                BackgroundColor = Color.Black,
                Opacity = 0.35
            };

            var titleLabel = new Label {
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                LineHeight = 0.85
            };
            Grid.SetColumn(titleLabel, 0);
            titleLabel.SetBinding(Label.TextProperty, new Binding("TitleEllipsized"));

            var imageGrid = new Grid {
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            // Later children draw on top, so this order puts the image at the bottom and the title
            // above the overlay; reordering would hide the title.
            imageGrid.Children.Add(image);
            imageGrid.Children.Add(overlay);
            imageGrid.Children.Add(titleLabel);

            // Clipping to bounds makes the image follow the rounded corners.
            var frame = new Frame {
                Padding = new Thickness(0),
                CornerRadius = 5f,
                HasShadow = false,
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.Start,
                Content = imageGrid
            };

            var contentGrid = new Grid();
            contentGrid.Children.Add(frame);

            newsItemGrid.Children.Add(contentGrid);
            return newsItemGrid;
        }
	}
}
