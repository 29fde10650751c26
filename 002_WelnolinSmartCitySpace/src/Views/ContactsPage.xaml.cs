/*
 * Code-behind for the contacts page, wiring its buttons to phone dialing, sharing the app's store
 * link and opening the store listing. Share and store handlers read AppSettings through
 * DependencyService, pick a link by runtime platform, then log a "Promo" analytics event with the
 * action taken.
 */
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Settings;
using Microsoft.AppCenter.Analytics;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactsPage : ContentPage {
        public ContactsPage() {
            InitializeComponent();
            // The test button starts hidden; Test_Clicked pushes ThemeStylesBattlePage only if the
            // button becomes visible.
            testButton.IsVisible = false;
        }

        void Button_Clicked(object sender, System.EventArgs e) {
            // Senders that are not a Button are ignored.
            if(!(sender is Button button))
                return;

            // Dialing is delegated to this extension, which is given the button itself.
            button.DialNumberFromButtonCommandParameter();
        }

        private void Test_Clicked(object sender, EventArgs e) {
            Navigation.PushAsync(new ThemeStylesBattlePage());
        }

        async void Share_Clicked(object sender, System.EventArgs e) {
            AppSettings settings = DependencyService.Get<IAppSettings>().GetAppSettings();
            // GooglePlayUrl is the default, so any platform other than Android or iOS also gets
            // the Google Play link.
            string storeLink = settings.GooglePlayUrl;
            if(Device.RuntimePlatform == "Android") {
                storeLink = settings.GooglePlayUrl;
            } else if(Device.RuntimePlatform == "iOS") {
                // Sharing on iOS uses AppStoreShareUrl, whereas GoToStore_Clicked uses
                // AppStoreUrl.
                storeLink = settings.AppStoreShareUrl;
            }

            ShareTextRequest textRequest = new ShareTextRequest {
                Uri = storeLink,
                Title = "Отправить ссылку на приложение " + settings.OrganizationName,
                Text = "Я пользуюсь приложением " + settings.OrganizationName,
                Subject = "Я пользуюсь приложением " + settings.OrganizationName
            };
            await Share.RequestAsync(textRequest);
            // The event is logged only after the share request's await completes.
            Analytics.TrackEvent("Promo", new System.Collections.Generic.Dictionary<string, string>() {
                { "Action", "Share" }
            });
        }

        async void GoToStore_Clicked(object sender, System.EventArgs e) {
            AppSettings settings = DependencyService.Get<IAppSettings>().GetAppSettings();
            string storeLink = settings.GooglePlayUrl;
            if(Device.RuntimePlatform == "Android") {
                storeLink = settings.GooglePlayUrl;
            } else if(Device.RuntimePlatform == "iOS") {
                storeLink = settings.AppStoreUrl;
            }

            // The event below is logged whether or not TryOpenAsync reports that the link could be
            // opened.
            await Launcher.TryOpenAsync(storeLink);
            Analytics.TrackEvent("Promo", new System.Collections.Generic.Dictionary<string, string>() {
                { "Action", "GoToStore" }
            });
        }
    }
}
