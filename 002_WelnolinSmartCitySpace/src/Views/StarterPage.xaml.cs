/*
 * Shows the app's shell on first appearance, first putting up a modal PIN page when the user's
 * PIN-code setting is on. The subscribed messages then swap the main page for the shell, and a
 * logout message signs the user out first. Any later appearance of this page closes the app
 * instead of navigating again.
 */
using System;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.Views.UserView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StarterPage : ContentPage
    {
        /// <summary>
        /// Set before any navigation, so a later OnAppearing, such as after the modal is dismissed
        /// while this page is still shown, closes the app.
        /// </summary>
        bool isOpened = false;
        public StarterPage()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (isOpened)
            {
                Close();
                return;
            }

            isOpened = true;

            if (Settings.SettingsManager.UserSettings.PinCodeActive)
            {
                // Subscriptions are registered before the PIN page is pushed, so a message sent
                // from it is not missed.
                MessagingCenter.Subscribe<PinCodeViewModel>(this, "FINGERPRINT_OK", async (sender) =>
                {
                    Application.Current.MainPage = new AppShell();
                });

                MessagingCenter.Subscribe<PinCodeViewModel>(this, "PIN_OK", async (sender) =>
                {
                    Application.Current.MainPage = new AppShell();
                });

                MessagingCenter.Subscribe<PinCodeViewModel>(this, "LOGOUT", async (sender) =>
                {
                    await AccountManager.SignOutAsync();
                    Application.Current.MainPage = new AppShell();
                });

                // Shown modally over this page, which is why this page can reappear later and hit
                // the close path.
                await Navigation.PushModalAsync(new EnterPinCodePage() { BindingContext = new PinCodeViewModel { Title = "PIN" } });
            }
            else
            {
                Application.Current.MainPage = new AppShell();
            }
        }

        void Close()
        {
            // On Android, closing goes through a platform service from DependencyService; other
            // platforms call Application.Quit.
            if (Device.RuntimePlatform == Device.Android)
                DependencyService.Get<IAndroidMethods>().CloseApp();
            else
                Application.Current.Quit();
        }
    }
}
