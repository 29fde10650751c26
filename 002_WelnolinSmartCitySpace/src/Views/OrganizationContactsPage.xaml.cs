/*
 * Contact page that binds one organization-settings view model and reloads it each time the page
 * appears. Tapped buttons pass themselves to a dialing extension, while two promo handlers read
 * app settings through the dependency service, choose a store link by platform, then share or open
 * it and log a "Promo" analytics event. The view model is assigned as BindingContext before
 * LoadCommand runs.
 */
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrganizationContactsPage : ContentPage
    {
        /// <summary>
        /// One instance for the page's lifetime: each appearance reloads it rather than replacing
        /// it.
        /// </summary>
        OrganizationSettingsViewModel organizationSettingsViewModel;
        public OrganizationContactsPage()
        {
            InitializeComponent();
            organizationSettingsViewModel = new OrganizationSettingsViewModel();

            // Test_Clicked can only fire once something makes this button visible again.
            testButton.IsVisible = false;

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.BindingContext = organizationSettingsViewModel;
            // Runs on every appearance, including returns from pages pushed on top, so data is
            // fetched again each time.
            organizationSettingsViewModel.LoadCommand.Execute(null);
        }
        private void Button_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;
            // Senders that are not Buttons are ignored, since the extension call needs a Button.
            if (button == null)
                return;
            button.DialNumberFromButtonCommandParameter();
        }

        private void Test_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ThemeStylesBattlePage());
        }

        private async void Share_Clicked(object sender, EventArgs e)
        {
            // Вытянем настройки приложения
            var appsettings = DependencyService.Get<IAppSettings>().GetAppSettings();
            // Google Play is the default, and only iOS swaps in the share-specific App Store link,
            // so any other platform shares the Google Play link.
            string Url = appsettings.GooglePlayUrl;
            if (Device.RuntimePlatform == Device.Android) {
                Url = appsettings.GooglePlayUrl;
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                Url = appsettings.AppStoreShareUrl;
            }
            ShareTextRequest shareRequest = new ShareTextRequest
            {
                Uri = Url,
            };

            shareRequest.Title = "Отправить ссылку на приложение " + appsettings.OrganizationName;
            shareRequest.Text = "Я пользуюсь приложением " + appsettings.OrganizationName;
            shareRequest.Subject = "Я пользуюсь приложением " + appsettings.OrganizationName;

            await Share.RequestAsync(shareRequest);
            // Logged once the share request's task completes.
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Promo", new Dictionary<string, string> { { "Action", "Share" } });

        }

        private async void GoToStore_Clicked(object sender, EventArgs e)
        {
            // Вытянем настройки приложения
            var appsettings = DependencyService.Get<IAppSettings>().GetAppSettings();
            string Url = appsettings.GooglePlayUrl;
            if (Device.RuntimePlatform == Device.Android)
            {
                Url = appsettings.GooglePlayUrl;
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                // Unlike sharing, iOS opens the plain AppStoreUrl rather than the share link.
                Url = appsettings.AppStoreUrl;
            }

            await Launcher.TryOpenAsync(Url);
            // The bool from TryOpenAsync is discarded, so the event is tracked even when no app
            // opened the link.
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Promo", new Dictionary<string, string> { { "Action", "GoToStore" } });
        }
    }
}
