/*
 * Android renderer that, on each touch event, stops its parent from intercepting touches before
 * passing the event on.
 */
using Android.Content;
using Android.Views;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Welnolin.SmartCitySpace.Controls.GesturelessContentView), typeof(Welnolin.SmartCitySpace.Droid.Renderers.GesturelessContentViewRenderer))]

namespace Welnolin.SmartCitySpace.Droid.Renderers
{
    public class GesturelessContentViewRenderer : ViewRenderer
    {
        public GesturelessContentViewRenderer(Context context) : base(context) { }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // Repeated on every event, so a scrolling ancestor cannot take over the gesture
            // partway through.
            Parent.RequestDisallowInterceptTouchEvent(true);
            return base.DispatchTouchEvent(e);
        }
    }
}
