/*
 * Shows a list of polls and starts the list's refresh each time the page appears. A tapped poll is
 * wrapped in a new PollViewModel and pushed onto the navigation stack. It opens the statistics
 * page when statistics exist and the poll page otherwise.
 */
using Welnolin.SmartCitySpace.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PollsListPage : ContentPage, IRefreshableView
    {
 
        public PollsViewModel viewModel { get; set; }

        public PollsListPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The binding context must already be a PollsViewModel when the page appears, or this
            // cast throws.
            viewModel = (PollsViewModel)BindingContext;
            Refresh();
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A null item is ignored. Otherwise the selection is cleared so the row loses its
            // highlight and can be tapped again.
            if (e.Item == null)
                return;

            ((ListView)sender).SelectedItem = null;

            var subViewModel = new PollViewModel();

            subViewModel.SelectedPoll = (Models.Poll)e.Item;

            if (subViewModel.SelectedPoll.StatisticsAvailable)
            {
                var pollStatisticsViewPage = new PollStatisticsViewPage();

                pollStatisticsViewPage.BindingContext = subViewModel;

                await Navigation.PushAsync(pollStatisticsViewPage);
            }
            else
            {
                var pollViewPage = new PollViewPage();

                pollViewPage.BindingContext = subViewModel;

                await Navigation.PushAsync(pollViewPage);
            }
        }

        public void Refresh()
        {
            // BeginRefresh puts the ListView into its refreshing state, which raises its refresh
            // command or event.
            MyListView.BeginRefresh();
        }
    }
}
