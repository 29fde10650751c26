using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.WebWork;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [QueryProperty(nameof(ObjectId), "id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProblemRequestViewPage : ContentPage, IRefreshableView
    {
        /// <summary>
        /// This is filled from the "id" navigation query parameter. When it is blank, nothing is
        /// loaded and the page stays unbound.
        /// </summary>
        public string ObjectId { get; set; }
        public ProblemRequestViewModel viewModel { get; set; }
        public ProblemRequestViewPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Loading happens only while no BindingContext is set. Reappearing after navigating
            // back keeps the loaded report instead of fetching it again.
            if (BindingContext == null)
            {
                if (!String.IsNullOrWhiteSpace(ObjectId))
                {
                    Models.ProblemRequest problemRequest = null;
                    Models.Realty realty = null;

                    try
                    {
                        problemRequest = await DependencyService.Get<IProblemRequestWebWork>().GetProblemRequestAsync(ObjectId);
                        // A null report passes a null id here instead of skipping the call. That
                        // null id is not otherwise checked at this point.
                        realty = await DependencyService.Get<IRealtyWebWork>().GetRealty(problemRequest?.RealtyExternalId);
                    }
                    catch (Exception e)
                    {
                        App.RegisterException(e);
                    }

                    // Reached when either fetch returned null or threw, because the exception was
                    // only logged. The page is then popped, so the view model is never bound to
                    // partial data.
                    if ((problemRequest == null) || (realty == null))
                    {
                        await DisplayAlert("Alert", "No data", "OK");
                        await Shell.Current.Navigation.PopAsync();
                        return;
                    }

                    viewModel = new ProblemRequestViewModel();
                    viewModel.ProblemRequest = problemRequest;
                    viewModel.Realty = realty;

                    BindingContext = viewModel;
                }
            }
            else
            {
                viewModel = (ProblemRequestViewModel)BindingContext;
            }
            Refresh();

        }
        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            ((ListView)sender).SelectedItem = null; // de-select the row

        }

        public void Refresh()
        {

        }

        async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }

            ((ListView)sender).SelectedItem = null; // de-select the row

        }
    }
}
