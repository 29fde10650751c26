/*
 * Help page that records an analytics event each time it appears and offers buttons to phone or
 * email for help. Both handlers read the phone number or email recipient from the tapped button's
 * CommandParameter. The email subject is built from the organization name in the app settings.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using Welnolin.SmartCitySpace.Applied;

namespace Welnolin.SmartCitySpace.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EnterPhoneHelp : ContentPage
	{
		public EnterPhoneHelp ()
		{
			InitializeComponent ();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Analytics.TrackEvent("Help", new Dictionary<string, string>
            {
                { "Page", "EnterPhoneHelp" }
            });
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            Button button = sender as Button;
            // Handlers attached to anything other than a Button do nothing.
            if (button == null)
                return;

            button.DialNumberFromButtonCommandParameter();
        }

        async void EmailButton_Clicked(object sender, EventArgs e)
        {
            Button button = sender as Button;
            if (button == null)
                return;

            var appSettings = DependencyService.Get<IAppSettings>().GetAppSettings();

            var org = appSettings.OrganizationName;
            // The body is empty, and the button's CommandParameter, cast to string, is the only
            // recipient.
            await XFExtentions.SendEmail($"Вопрос по мобильному приложению {org}", "", new List<string>(new[] { (string)button.CommandParameter }));
        }
    }
}
