/*
 * Shows a list of media items and opens a tapped item's Url with the system launcher. Each time
 * the page appears it reuses a MediaViewModel already set as its binding context, or creates and
 * binds one, then runs that view model's load command.
 */
namespace Welnolin.SmartCitySpace.Views
{
    using Welnolin.SmartCitySpace.Models;
    using Welnolin.SmartCitySpace.ViewModels;

    using System;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MediaListPage : ContentPage, IRefreshableView
    {

        public MediaViewModel viewModel { get; set; }

        public MediaListPage()
        {
            InitializeComponent();
            // The selection is cleared after it opened the item, so the same item can be opened again.
            MyListView.SelectionChanged += (sender, e) => MyListView.SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A non-MediaViewModel context yields null here, so it gets replaced.
            viewModel = BindingContext as MediaViewModel;
            if (viewModel == null)
            {
                viewModel = new MediaViewModel();
                BindingContext = viewModel;
            }
            Refresh();
        }

        public void Refresh()
        {
            // Does nothing while no view model is set, such as before the page first appears.
            viewModel?.LoadCommand?.Execute(null);
        }

        private async void MyListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null || !(e.Item is Media media) || string.IsNullOrWhiteSpace(media.Url))
            {
                return;
            }

            try
            {
                await Xamarin.Essentials.Launcher.OpenAsync(media.Url);
            }
            catch (Exception ex)
            {
                // Launch failures are recorded instead of escaping the async void handler.
                App.RegisterException(ex);
            }
        }
    }
}
