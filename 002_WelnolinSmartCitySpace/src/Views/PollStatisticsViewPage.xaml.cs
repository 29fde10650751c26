/*
 * Shows poll statistics from the PollViewModel in the page's binding context: statistics reload
 * whenever the page appears, a button shows the selected poll's name in an alert, and a swipe
 * returns to the root page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PollStatisticsViewPage : ContentPage
    {
        public PollViewModel viewModel { get; set; }

        public PollStatisticsViewPage()
        {
            InitializeComponent();

            viewModel = (PollViewModel)BindingContext;
        }
        protected override void OnAppearing()
        {
            // The binding context can change after construction, so the cast is repeated before
            // use.
            viewModel = (PollViewModel)BindingContext;

            base.OnAppearing();

            viewModel.LoadStatisticsCommand.Execute(null);
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            viewModel = (PollViewModel)BindingContext;
            await DisplayAlert("Действие", viewModel.SelectedPoll.Name, "OK");
        }

        void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
            Navigation.PopAsync();
            // Pops one page, then clears the rest of the stack back to the root.
            Navigation.PopToRootAsync();
        }
    }
}
