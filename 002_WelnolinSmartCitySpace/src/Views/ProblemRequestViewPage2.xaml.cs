/*
 * Shows one problem request together with its realty record on a Shell page. On first appearance,
 * with an id and no binding context, it fetches the request by that id and then the realty by the
 * request's external id through dependency-service web workers. It then wraps both in a view model
 * and binds it, or alerts and navigates back if either is missing. A binding context that already
 * exists is reused as the view model. Images use a template built in code whose taps run the
 * ViewImage command on the bound view model.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Net.NetworkInformation;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork;

namespace Welnolin.SmartCitySpace.Views
{
    [QueryProperty(nameof(ObjectId), "id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProblemRequestViewPage2 : ContentPage, IRefreshableView
    {
        /// <summary>
        /// Filled from the "id" navigation query parameter; an empty or whitespace value means
        /// nothing is loaded.
        /// </summary>
        public string ObjectId { get; set; }
        public ProblemRequestViewModel viewModel { get; set; }

        public ProblemRequestViewPage2()
        {
            InitializeComponent();
            // Assigned after InitializeComponent, because the images element declared in XAML
            // exists only from then on.
            images.ItemTemplate = CreateImageItemTemplate();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // A context that is already set means the page was bound earlier, so nothing is
            // fetched again.
            if (BindingContext == null)
            {
                if (!string.IsNullOrWhiteSpace(ObjectId))
                {
                    ProblemRequest problemRequest = null;
                    Realty realty = null;
                    try
                    {
                        problemRequest = await DependencyService.Get<IProblemRequestWebWork>()
                           .GetProblemRequestAsync(ObjectId);

                        // Called even when no request came back, passing a null id; an exception
                        // from either call is recorded and leaves the nulls that lead to the
                        // no-data path.
                        realty = await DependencyService.Get<IRealtyWebWork>()
                            .GetRealty(problemRequest?.RealtyExternalId);

                    }
                    catch (Exception ex)
                    {
                        App.RegisterException(ex);
                    }

                    // Both objects are required, and a fetch failure also ends here.
                    if (problemRequest == null || realty == null)
                    {
                        await DisplayAlert("Alert", "No data", "OK");
                        await Shell.Current.Navigation.PopAsync();
                        return;
                    }

                    viewModel = new ProblemRequestViewModel();
                    viewModel.ProblemRequest = problemRequest;
                    viewModel.Realty = realty;

                    this.BindingContext = viewModel;

                }
            }
            else
            {
                viewModel = (ProblemRequestViewModel)this.BindingContext;
            }

            Refresh();
        }
        private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            // Clearing the selection lets the same row be tapped again.
            if (e.Item == null)
                return;

            ((ListView)sender).SelectedItem = null;
        }
        public void Refresh()
        {
        }

        private async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            if (e.SelectedItem == null)
                return;

            ((ListView)sender).SelectedItem = null;
        }

        private DataTemplate CreateImageItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    DownsampleToViewSize = true,
                    HeightRequest = 100,
                    WidthRequest = 100
                };
                // Binding to "." makes each list item the image source itself.
                image.SetBinding(CachedImage.SourceProperty, ".");

                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                // The item's own context is only the image source, so the command is read from the
                // binding context of the element named root; the item is passed as the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewImage", source: root));
                image.GestureRecognizers.Add(tap);

                // A 1:1 crop ratio trims each image to a square before rounding its corners and
                // adding a grey border.
                image.Transformations.Add(new RoundedTransformation
                {
                    Radius = 10,
                    BorderSize = 1,
                    BorderHexColor = "#CCCCCC",
                    CropWidthRatio = 1,
                    CropHeightRatio = 1
                });

                // The right margin of 10 separates neighbouring images.
                var grid = new Grid { Margin = new Thickness(0, 0, 10, 0) };
                grid.Children.Add(image);

                return new ContentView { Content = grid };
            });
        }
    }
}
