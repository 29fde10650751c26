/*
 * Full-screen camera page that hides the navigation and tab bars, allows landscape while shown,
 * and loads its bound camera view model on each appearance.
 */
using System;
using Welnolin.SmartCitySpace.ViewModels;
using Octane.Xamarin.Forms.VideoPlayer.Events;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CCTVPage : ContentPage
    {
        public CCTVItemViewModel ViewModel { get; set; }

        public CCTVPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetTabBarIsVisible(this, false);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Repeated here so the bars stay hidden each time the page reappears, not only when
            // first built.
            NavigationPage.SetHasNavigationBar(this, false);
            Shell.SetTabBarIsVisible(this, false);
            // The Android activity lets the screen turn while the camera page is shown.
            MessagingCenter.Send(this, "AllowLandscape");

            // If the binding context is not a CCTVItemViewModel, ViewModel is null and nothing
            // loads or retitles.
            ViewModel = BindingContext as CCTVItemViewModel;

            if (ViewModel != null)
            {
                await ViewModel.LoadAsync();
                // Runs only after LoadAsync finishes.
                Title = ViewModel.CCTVItem.CameraName;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Undoes the "AllowLandscape" message sent in OnAppearing.
            MessagingCenter.Send(this, "PreventLandscape");
        }

        private void VideoPlayer_PlayerStateChanged(object sender, VideoPlayerStateChangedEventArgs e)
        {
        }
    }
}
