using Welnolin.SmartCitySpace.Controls;

using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views
{
    public partial class NewAppealPage : ContentPage
    {
        private DataTemplate CreateAttachmentTemplate()
        {
            return new DataTemplate(() =>
            {
                var attachment = new AttachmentView
                {
                    HorizontalOptions = LayoutOptions.Start,
                    HeightRequest = 100d,
                    VerticalOptions = LayoutOptions.Start
                };

                var removeIcon = new FontImageSource
                {
                    Glyph = "\uF057",
                    Size = 24d
                };
                // Dynamic resources let the icon follow theme changes at runtime.
                removeIcon.SetDynamicResource(FontImageSource.ColorProperty, "ErrorColor");
                removeIcon.SetDynamicResource(FontImageSource.FontFamilyProperty, "FontAwesomeSolid");

                var removeButton = new Button
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = 36d,
                    Margin = new Thickness(0d, -7d, 3d, 0d),
                    MinimumWidthRequest = 36d,
                    MinimumHeightRequest = 36d,
                    BackgroundColor = Color.Transparent,
                    ImageSource = removeIcon
                };
                Grid.SetColumn(removeButton, 0);
                // The command lives on the page view model, not on the photo item, so it is bound
                // through the images control's BindingContext; binding "RemoveImage" directly
                // would look it up on the attachment item.
                removeButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.RemoveImage", source: images));
                // Passes the attached photo item itself, so the command knows which one to take
                // off the appeal.
                removeButton.SetBinding(Button.CommandParameterProperty, new Binding("."));

                var container = new Grid
                {
                    Margin = new Thickness(0d, 0d, 5d, 0d)
                };
                container.Children.Add(attachment);
                // Added after the attachment so the button draws on top of the image, pinned to
                // the top-right corner.
                container.Children.Add(removeButton);
                return container;
            });
        }
    }
}
