/*
 * Code-behind for a poll page: it takes its PollViewModel from the binding context, records a view
 * analytics event whenever the page appears, and shows the selected poll's name on a button click.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PollViewPage : ContentPage
    {
        public PollViewModel viewModel { get; set; }
        public PollViewPage()
        {
            InitializeComponent();

            // A direct cast leaves null as null but throws if the context holds another type.
            viewModel = (PollViewModel)this.BindingContext;
        }
        protected async override void OnAppearing()
        {
            // Reading the context again here picks up any context assigned after construction.
            viewModel = (PollViewModel)this.BindingContext;

            base.OnAppearing();

            await viewModel.RegisterViewAnalyticsAsync();
        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            viewModel = (PollViewModel)this.BindingContext;

            await DisplayAlert($"Действие", viewModel.SelectedPoll.Name, "OK");
        }

        private void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
            Navigation.PopAsync();
            // Runs right after the pop without awaiting it, returning to the root page.
            Navigation.PopToRootAsync();
        }
    }
}
