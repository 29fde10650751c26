// Stand-in for PanCardView (not served here): the types the app names. No page shows a CardsView.
using Xamarin.Forms;

namespace PanCardView
{
    public class CardsView : ContentView
    {
    }
}

namespace PanCardView.EventArgs
{
    public class ItemSwipedEventArgs : System.EventArgs
    {
    }
}
