/*
 * Opens a poll by id, passed through the "id" query parameter, and forwards to the matching poll
 * page. When the page appears without a binding context, it parses the id, loads the poll through
 * the poll web service and wraps it in a new PollViewModel; an existing context is reused instead.
 * It then pushes either the statistics page or the poll view page with that model and removes
 * itself from the stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.WebWork;
using Welnolin.SmartCitySpace.Models;

namespace Welnolin.SmartCitySpace.Views
{
    [QueryProperty(nameof(ObjectId), "id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PollOpenerPage : ContentPage
    {
        public string ObjectId { get; set; }
        public PollViewModel viewModel { get; set; }

        public PollOpenerPage()
        {
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            if (BindingContext == null) 
            { 
                if (!string.IsNullOrWhiteSpace(ObjectId))
                {
                    Poll poll = null;
                    // A parse or service exception is recorded and leaves poll null, which ends in
                    // the same alert and pop as a missing id; for example, "abc" makes long.Parse
                    // throw.
                    try
                    {
                        long id = long.Parse(ObjectId);
                        poll = await DependencyService.Get<IPollWebWork>().GetPollAsync(id);
                    }
                    catch (Exception e)
                    {
                        App.RegisterException(e);
                    }

                    if (poll == null)
                    {
                        await DisplayAlert("Alert", "No data", "OK");
                        await Shell.Current.Navigation.PopAsync();
                        return;
                    }

                    viewModel = new PollViewModel();
                    viewModel.SelectedPoll = poll;
                    BindingContext = viewModel;
                }
                else
                {
                    await DisplayAlert("Alert", "No data", "OK");
                    await Shell.Current.Navigation.PopAsync();
                    return;
                }
            }
            else
            {
                // An existing context must be a PollViewModel, or this cast throws.
                viewModel = (PollViewModel)BindingContext;
            }

            base.OnAppearing();

            if (viewModel.SelectedPoll.StatisticsAvailable)
            {
                PollStatisticsViewPage pollStatisticsViewPage = new PollStatisticsViewPage();
                pollStatisticsViewPage.BindingContext = viewModel;
                await Navigation.PushAsync(pollStatisticsViewPage);
                // Removing the opener after the push means going back skips it and returns to the
                // page before it.
                Navigation.RemovePage(this);
            }
            else
            {
                PollViewPage pollViewPage = new PollViewPage();
                pollViewPage.BindingContext = viewModel;
                await Navigation.PushAsync(pollViewPage);
                Navigation.RemovePage(this);
            }
        }
    }
}
