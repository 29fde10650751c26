/*
 * Shows a message page whose only way out is closing the app. The back button and the page's
 * button both call Close, which uses the IAndroidMethods dependency service on Android and
 * Application.Current.Quit elsewhere. Message gets and sets the XAML Label's text.
 */
using System;
using Welnolin.SmartCitySpace.Applied;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BlockingIssuePage : ContentPage
    {
        public BlockingIssuePage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Close runs before the base handler, so shutdown is requested whatever the base back
            // handling then does.
            Close();
            return base.OnBackButtonPressed();
        }

        void Close()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                DependencyService.Get<IAndroidMethods>().CloseApp();
            }
            else
            {
                Application.Current.Quit();
            }
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// No backing field is kept, so the text lives only in the Label created by
        /// InitializeComponent.
        /// </summary>
        public string Message
        {
            get { return Label.Text; }
            set { Label.Text = value; }
        }
    }
}
