using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views
{
    /// <summary>
    /// Shows its BindingContext full-screen: an ImageSource or an image address string.
    /// </summary>
    public class ImageViewPage : ContentPage
    {
        public ImageViewPage()
        {
            SetDynamicResource(StyleProperty, "ContentPageStyle");
            var image = new Image { Aspect = Aspect.AspectFit };
            image.SetBinding(Image.SourceProperty, ".");
            Content = image;
        }
    }
}
