/*
 * Shows marketplace categories, search results and the user's order history in a Xamarin.Forms
 * page, building the item templates for its three collection views in code. The constructor
 * installs these templates once InitializeComponent has created the named views. OnAppearing takes
 * the view model from the BindingContext and calls Refresh, which runs the load commands of the
 * category list and of the user orders. Taps on a search result or an order row reach commands on
 * that same view model by binding, with the tapped item as the parameter, while the two ListView
 * handlers only clear the selection.
 */
using Welnolin.SmartCitySpace.Models.Marketplace;
using Welnolin.SmartCitySpace.ViewModels.Marketplace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Marketplace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketplaceCategoryListPage : ContentPage, IRefreshableView
    {
		/// <summary>
		/// Assigned from BindingContext each time the page appears and null until the first
		/// OnAppearing, which is why Refresh calls through it with null-conditional access.
		/// </summary>
		public MarketplaceMainViewModel viewModel { get; set; }

        public MarketplaceCategoryListPage()
        {
            InitializeComponent();
            // The templates must be assigned after InitializeComponent, because carouselView,
            // searchResultsView and collectionViewHistory are filled in by it and the search and
            // history templates also use those views as binding sources.
            carouselView.ItemTemplate = CreateAddressTemplate();
            searchResultsView.ItemTemplate = CreateSearchResultItemTemplate();
            collectionViewHistory.ItemTemplate = CreateOrderHistoryItemTemplate();
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// The cast throws if BindingContext holds another type; a null BindingContext leaves
			// viewModel null so Refresh does nothing.
			viewModel = (MarketplaceMainViewModel)BindingContext;

			// Runs on every appearance, so returning to this page reloads both lists.
			Refresh();
		}

		private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			// Clearing SelectedItem below fires selection events again with a null item, so null
			// is ignored here.
			if (e.Item == null)
				return;

			//Deselect Item
			((ListView)sender).SelectedItem = null;
		}
		/// <summary>
		/// Loads the categories and the user's orders each time the page appears.
		/// </summary>
		public void Refresh()
		{
			// Both loads are started one after the other without waiting, since Execute on a
			// command returns nothing.
			viewModel?.CategoryList.LoadCommand.Execute(null);
			viewModel?.UserOrders.LoadCommand.Execute(null);
		}

		/// <summary>
		/// Setting SelectedItem to null raises this handler a second time with a null item; the
		/// early return stops that second pass.
		/// </summary>
		private async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{

			if (e.SelectedItem == null)
				return;

			//Deselect Item
			((ListView)sender).SelectedItem = null;
		}

        private static DataTemplate CreateAddressTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    MaxLines = 2,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start
                };
                // Each carousel item shows its Address, with the text colour taken as a dynamic
                // resource so a theme change recolours it.
                label.SetBinding(Label.TextProperty, "Address");
                label.SetDynamicResource(Label.TextColorProperty, "BarShellTextColor");
                return label;
            });
        }

        private DataTemplate CreateSearchResultItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // Three columns: the image and the price size to their content and the title takes
                // the remaining width.
                var grid = new Grid
                {
                    Padding = new Thickness(5),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };

                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // Inside the template the BindingContext is the search result, so the command is
                // reached through searchResultsView, whose BindingContext is the page's view
                // model.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.CategoryList.OpenServiceCommand", source: searchResultsView));
                // The "." path passes the tapped search result itself as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tap);

                // The frame's corner radius together with IsClippedToBounds rounds the corners of
                // the 75 by 75 image.
                var frame = new Frame
                {
                    CornerRadius = 5,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true
                };
                Grid.SetColumn(frame, 0);

                var image = new Image
                {
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 75,
                    WidthRequest = 75
                };
                image.SetBinding(Image.SourceProperty, new Binding("ImageUrl"));
                frame.Content = image;
                grid.Children.Add(frame);

                var titleLabel = new Label
                {
                    FontSize = 16,
                    MaxLines = 3
                };
                titleLabel.SetBinding(Label.TextProperty, new Binding("TitleEllipsized"));
                // The style comes from a dynamic resource, so replacing LabelBold in resources
                // restyles both labels at run time.
                titleLabel.SetDynamicResource(VisualElement.StyleProperty, "LabelBold");
                Grid.SetColumn(titleLabel, 1);
                grid.Children.Add(titleLabel);

                var priceLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalOptions = LayoutOptions.End
                };
                priceLabel.SetBinding(Label.TextProperty, new Binding("PriceAsString"));
                priceLabel.SetDynamicResource(VisualElement.StyleProperty, "LabelBold");
                Grid.SetColumn(priceLabel, 2);
                grid.Children.Add(priceLabel);

                return grid;
            });
        }

        private DataTemplate CreateOrderHistoryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // Column 0 is a fixed 4 units wide and holds the status strip; column 1 stacks
                // title, status and date in three rows.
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
                // Same pattern as the search template: the command lives on the page's view model
                // under UserOrders and receives the tapped order.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.UserOrders.OpenDetailCommand", source: collectionViewHistory));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tapGesture);

                var statusBox = new BoxView
                {
                    Margin = new Thickness(0, 4, 0, 0),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                Grid.SetColumn(statusBox, 0);
                // FallbackValue is used when StatusColor cannot be resolved on the order; the
                // strip spans all three rows, so it runs the full height of the item.
                statusBox.SetBinding(BoxView.ColorProperty, new Binding("StatusColor") { FallbackValue = "Red" });
                Grid.SetRowSpan(statusBox, 3);
                grid.Children.Add(statusBox);

                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, new Binding("ServiceTitle"));
                Grid.SetColumn(titleLabel, 1);
                Grid.SetRow(titleLabel, 0);
                titleLabel.SetDynamicResource(VisualElement.StyleProperty, "LabelBold");
                // FontSize and MaxLines are set as local values, which take precedence over any
                // matching setters in the LabelBold style.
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
                // The date is pushed to the right edge of its row, beneath the status text.
                dateLabel.HorizontalOptions = LayoutOptions.End;
                grid.Children.Add(dateLabel);

                return grid;
            });
        }
	}
}
