/*
 * Help page for signing in that logs an analytics event each time it appears and turns button taps
 * into a phone call or an email, taking the number or address from the tapped button's
 * CommandParameter.
 */
using Welnolin.SmartCitySpace.Applied;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInHelp : ContentPage
    {
        public SignInHelp()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Analytics.TrackEvent("Help", new Dictionary<string, string> { { "Page", "SignInHelp" } });
        }

        void Button_Clicked(object sender, System.EventArgs e)
        {
            Button b = sender as Button;
            // Taps whose sender is not a Button are ignored.
            if (b == null) return;
            XFExtentions.DialNumberFromButtonCommandParameter(b);
        }

        async void EmailButton_Clicked(System.Object sender, System.EventArgs e)
        {
            Button b = sender as Button;
            if (b == null) return;
            // The organization name from the app settings is appended to the fixed subject text.
            string organizationName = DependencyService.Get<IAppSettings>().GetAppSettings().OrganizationName;
            // The CommandParameter is cast to string and used as the only recipient, with an empty
            // body.
            await XFExtentions.SendEmail("Вопрос по мобильному приложению " + organizationName, "", new List<string> { (string)b.CommandParameter });
        }
    }
}
