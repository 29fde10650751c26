using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Controls
{
    /// <summary>
    /// Holds a view (the payment web view) whose touches its parents must not take over; the
    /// Android renderer (GesturelessContentViewRenderer) does that part.
    /// </summary>
    public class GesturelessContentView : ContentView
    {
    }
}
