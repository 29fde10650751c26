/*
 * Shows a list of notifications and opens a detail page for a tapped one. Each time the page
 * appears, it reuses or creates its view model and starts a list refresh.
 */
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using Welnolin.SmartCitySpace.Models;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsListPage : ContentPage,IRefreshableView
    {

        public NotificationsViewModel viewModel { get; set; }

        public NotificationsListPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A null BindingContext falls through to the null check, but a context of any other
            // type makes this cast throw.
            viewModel = (NotificationsViewModel)BindingContext;

            if (viewModel == null)
            {
                viewModel = new NotificationsViewModel();
                BindingContext = viewModel;
            }

            // Runs on every appearance, including the return from a detail page.
            Refresh();
        
        }
    
        async void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;


            //deselect item
            ((ListView)sender).SelectedItem = null;

            NotificationViewModel notificationViewModel = new NotificationViewModel();
            // The list's items must be Notification objects, or this cast throws.
            notificationViewModel.SelectedNotification = (Notification) e.Item;
            NotificationViewPage notificationPage = new NotificationViewPage();
            notificationPage.BindingContext = notificationViewModel;
            await this.Navigation.PushAsync(notificationPage);
        }

        public void Refresh()
        {
            // Setting the ListView into its refreshing state raises its refresh command or event,
            // which does the loading.
            MyListView.BeginRefresh();
        }
    }
}
