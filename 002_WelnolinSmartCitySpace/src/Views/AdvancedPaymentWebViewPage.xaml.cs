/*
 * Loads a payment page into a web view, taking its address from the page's binding context each
 * time the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdvancedPaymentWebViewPage : ContentPage
    {
        #region -----Properties-----

        public string Url { get; set; }

        #endregion

        #region -----Constructor-----
        
        public AdvancedPaymentWebViewPage()
        {
            InitializeComponent();
        }

        #endregion

        #region -----Overridden Methods-----

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Url is replaced with null whenever the binding context is not a string.
            Url = BindingContext as string;

            // A null, empty or whitespace address leaves the web view's current source unchanged.
            if (!string.IsNullOrWhiteSpace(Url))
            {
                webView.Source = Url;
            }
        }

        #endregion
    }
}
