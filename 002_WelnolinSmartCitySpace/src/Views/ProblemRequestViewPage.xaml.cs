/*
 * Shows one problem request together with its realty on a Shell page. On the first appearance
 * without a binding context, it fetches the request by the "id" query value. It then fetches the
 * realty by the request's realty external id and binds both through a new view model. Missing data
 * shows an alert and pops the page. Images use a template built in code, whose tap runs the
 * ViewImage command with the tapped item.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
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
        /// Filled by Shell from the "id" query parameter and read in OnAppearing.
        /// </summary>
        public string ObjectId { get; set; }
        public ProblemRequestViewModel viewModel { get; set; }
        public ProblemRequestViewPage()
        {
            InitializeComponent();
            // The template is built in code, so it is assigned here rather than in XAML.
            images.ItemTemplate = ImageItemTemplate;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Fetching happens only while no binding context exists, so a later appearance reuses
            // the bound view model instead of loading again.
            if (BindingContext == null)
            {
                // A blank id leaves the page unbound, though Refresh still runs.
                if (!String.IsNullOrWhiteSpace(ObjectId))
                {
                    Models.ProblemRequest problemRequest = null;
                    Models.Realty realty = null;

                    try
                    {
                        problemRequest = await DependencyService.Get<IProblemRequestWebWork>().GetProblemRequestAsync(ObjectId);
                        // The null-conditional keeps a null request from throwing here; the check
                        // below handles that case.
                        realty = await DependencyService.Get<IRealtyWebWork>().GetRealty(problemRequest?.RealtyExternalId);
                    }
                    catch (Exception e)
                    {
                        // A failure in either call is logged and leaves a null, which the check
                        // below turns into the alert.
                        App.RegisterException(e);
                    }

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

        private DataTemplate imageItemTemplate;

        /// <summary>
        /// Created once on first use and then reused.
        /// </summary>
        private DataTemplate ImageItemTemplate => imageItemTemplate ?? (imageItemTemplate = new DataTemplate(CreateImageItem));

        private View CreateImageItem()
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
            // "." binds the source to the item itself, so each list item must be usable as an
            // image source.
            image.SetBinding(CachedImage.SourceProperty, ".");

            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            // Using root as the source makes the command resolve on root's binding context, not on
            // the item.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewImage", source: root));
            image.GestureRecognizers.Add(tap);

            // Crop ratios of 1 and 1 make every image a square with 10-unit rounded corners.
            image.Transformations.Add(new RoundedTransformation
            {
                Radius = 10,
                BorderSize = 1,
                BorderHexColor = "#CCCCCC",
                CropWidthRatio = 1,
                CropHeightRatio = 1
            });

            // The right margin of 10 spaces adjacent images apart.
            var grid = new Grid { Margin = new Thickness(0, 0, 10, 0) };
            grid.Children.Add(image);

            return new ContentView { Content = grid };
        }
    }
}
