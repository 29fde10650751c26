// Stand-in for CarouselView.FormsPlugin (assembly CarouselView.FormsPlugin.Abstractions, not served
// here): the type the app names. The app's carousels are Xamarin.Forms' own CarouselView.
// Note: this namespace makes a top-level "CarouselView" namespace, so C# that means the Forms
// control must write Xamarin.Forms.CarouselView.
namespace CarouselView.FormsPlugin.Abstractions
{
    public class PositionSelectedEventArgs : System.EventArgs
    {
    }
}
