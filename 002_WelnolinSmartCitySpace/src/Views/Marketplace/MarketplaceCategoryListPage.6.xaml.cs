using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Models.Incidences;
using Welnolin.SmartCitySpace.Models.Marketplace;
using Welnolin.SmartCitySpace.Validations;
using Welnolin.SmartCitySpace.ViewModels.Incidence;
using Welnolin.SmartCitySpace.ViewModels.Marketplace;
using Plugin.Permissions.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Marketplace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketplaceCategoryListPage : ContentPage, IRefreshableView
    {
        private Task doInitialLoad = null;
        private SortedAllMarketplaceCategoriesViewModel viewModel;
        public EventHandler<object> RefreshEvent { get; set; }

        public string ID { get; private set; } = nameof(MarketplaceCategoryListPage);

        public MarketplaceCategoryListPage()
        {
            InitializeComponent();

            BindingContext = viewModel = new SortedAllMarketplaceCategoriesViewModel();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Shrink the screenshot if it is in landscape
            if (width > height)
            {
                // Set to 50% of height
                imageMapUserLocation.HeightRequest = height - (height / 2);
                // In landscape the pin is sized from height, the shorter side, so it stays the
                // same size as in portrait; e.g. 400 high gives a 13.3 wide pin.
                imagePinMapUserLocation.WidthRequest = height / 30;
            }
            else
            {
                // In portrait the map takes a third of the height, e.g. 900 gives 300.
                imageMapUserLocation.HeightRequest = height / 3;
                imagePinMapUserLocation.WidthRequest = width / 30;
            }

            // OnSizeAllocated can run before the constructor assigns the view model, so the map
            // size is passed on only once it exists.
            if (viewModel != null)
            {
                viewModel.MapHeight = imageMapUserLocation.HeightRequest;
                viewModel.MapWidth = imageMapUserLocation.WidthRequest;
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Only the first appearance starts loading; a failed load stays failed and is rethrown
            // on each later await.
            if (this.doInitialLoad == null)
            {
                // The three loads run concurrently; WhenAll faults if any one of them fails.
                this.doInitialLoad = Task.WhenAll(viewModel.LoadCategories(), viewModel.LoadItemEstates(), viewModel.LoadUserOrders());
            }
            try
            {
                await this.doInitialLoad;
                // The load task is stored once, so later appearances await the same completed task
                // instead of reloading; the delay runs on every appearance.
                await Task.Delay(5000);
            }
            catch (Exception ex)
            {
                // Load failures are only written to debug output, since an exception escaping an
                // async void handler would crash the app.
                System.Diagnostics.Debug.WriteLine(ex.StackTrace);
            }
        }

        private async void CancelOrder_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;

            await Device.InvokeOnMainThreadAsync(async () =>
            {
                var result = await DisplayAlert(AppResources.server_productOrder_cancelConfirmTitle,
                                               AppResources.server_productOrder_questionConfirmCancelByUser,
                                               AppResources.server_confirm_title,
                                               AppResources.server_cancel_title);

                if (result)
                {
                    // CommandParameter must hold a boxed Guid; the cast throws if it is null or
                    // another type.
                    await this.viewModel.CancelOrder((Guid)button.CommandParameter);
                }
            });
        }

        private DataTemplate CreateOrderHistoryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(5),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = 4 },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };

                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The binding source is the collection view, not the item, because each row's
                // BindingContext is the order itself while the command lives on the page's view
                // model.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.UserOrders.OpenDetailCommand", source: collectionViewHistory));
                // "." passes the tapped order itself as the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tapGesture);

                var statusBox = new BoxView
                {
                    Margin = new Thickness(0, 4, 0, 0),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                Grid.SetColumn(statusBox, 0);
                // When StatusColor cannot be resolved the bar is drawn red.
                statusBox.SetBinding(BoxView.ColorProperty, new Binding("StatusColor") { FallbackValue = "Red" });
                // The bar spans all three rows in the 4-wide first column.
                Grid.SetRowSpan(statusBox, 3);
                grid.Children.Add(statusBox);

                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, new Binding("ServiceTitle"));
                Grid.SetColumn(titleLabel, 1);
                Grid.SetRow(titleLabel, 0);
                // The explicit size set below overrides any font size from the LabelBold style.
                titleLabel.SetDynamicResource(VisualElement.StyleProperty, "LabelBold");
                titleLabel.FontSize = 18;
                titleLabel.MaxLines = 2;
                grid.Children.Add(titleLabel);

                var statusLabel = new Label();
                statusLabel.SetBinding(Label.TextProperty, new Binding("Status"));
                Grid.SetColumn(statusLabel, 1);
                Grid.SetRow(statusLabel, 1);
                grid.Children.Add(statusLabel);

                var dateLabel = new Label();
                dateLabel.SetBinding(Label.TextProperty, new Binding("OrderCreatedDateTime"));
                Grid.SetColumn(dateLabel, 1);
                Grid.SetRow(dateLabel, 2);
                dateLabel.HorizontalOptions = LayoutOptions.End;
                grid.Children.Add(dateLabel);

                return grid;
            });
        }
    }
}
