using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views
{
    /// <summary>
    /// Shows the web page whose address is the binding context.
    /// </summary>
    public class WebViewPage : ContentPage
    {
        public WebViewPage()
        {
            var webView = new WebView();
            webView.SetBinding(WebView.SourceProperty, ".");
            Content = webView;
        }
    }
}
