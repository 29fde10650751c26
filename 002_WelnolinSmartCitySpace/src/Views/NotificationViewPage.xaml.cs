/*
 * Code-behind for a notification page: each time it appears, it takes its view model from
 * BindingContext and runs that model's analytics command, and each time it disappears, it
 * broadcasts a refresh message through MessagingCenter.
 */
using System;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationViewPage : ContentPage
    {
        public NotificationViewModel viewModel { get; set; }
        public NotificationViewPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // BindingContext must already hold a NotificationViewModel: another type throws
            // InvalidCastException, and null fails on the next line.
            viewModel = (NotificationViewModel)BindingContext;
            viewModel.RegisterViewAnalytics.Execute(null);

        }
        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            // Reaches only subscribers registered for Shell senders under this exact message key.
            MessagingCenter.Send<Shell>(Shell.Current, "NOTIFICATION_REFRESH");
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
        }

        private void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
        }
    }
}
