using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Loc = Welnolin.SmartCitySpace.Localization;

namespace Welnolin.SmartCitySpace.Views
{
    public partial class LiMainPage : ContentPage, IRefreshableView
    {
        /// <summary>
        /// Builds all four state panels in one cell; before a binding context exists, fallbacks
        /// show only the spinner.
        /// </summary>
        private void InitializeComponent()
        {
            SetBinding(TitleProperty, new Binding("Title"));
            this.SetDynamicResource(StyleProperty, "ContentPageStyle");

            Resources.Add("HeaderHeight", 120d);
            Resources.Add("NewsHeight", 100d);
            Resources.Add("IsLoading", true);
            Resources.Add("IsLoadingNegate", false);

            var normalState = new VisualState { Name = "Normal" };
            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = new DynamicResource("LightBackgroundColor")
            });
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(normalState);
            commonStates.States.Add(selectedState);
            var contentViewStyle = new Style(typeof(ContentView));
            contentViewStyle.Setters.Add(new Setter
            {
                Property = VisualStateManager.VisualStateGroupsProperty,
                Value = new VisualStateGroupList { commonStates }
            });
            Resources.Add(contentViewStyle);

            var callIcon = new FontImageSource { Color = Color.White, Glyph = "\uF095", Size = 24d };
            callIcon.SetDynamicResource(FontImageSource.FontFamilyProperty, "FontAwesomeSolid");
            var callItem = new ToolbarItem { Text = "Call", IconImageSource = callIcon };
            callItem.SetBinding(MenuItem.CommandProperty, new Binding("OpenContactsCommand"));
            ToolbarItems.Add(callItem);

            var rootGrid = new Grid();

            // Waiting for the property list
            var realtyLoadingGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            realtyLoadingGrid.SetBinding(IsVisibleProperty, new Binding("WaitingForRealty") { FallbackValue = true });
            var realtySpinner = new ActivityIndicator
            {
                IsRunning = true,
                IsVisible = true,
                HeightRequest = 70d,
                WidthRequest = 70d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            realtySpinner.SetDynamicResource(ActivityIndicator.ColorProperty, "AccentColor");
            realtyLoadingGrid.Children.Add(realtySpinner);
            rootGrid.Children.Add(realtyLoadingGrid);

            // Loading the property list failed
            var realtyErrorGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            realtyErrorGrid.SetBinding(IsVisibleProperty, new Binding("RealtyLoadError") { FallbackValue = false });
            var reloadButton = new Button { Text = "обновить" };
            reloadButton.Clicked += Button_Clicked_1;
            realtyErrorGrid.Children.Add(reloadButton);
            rootGrid.Children.Add(realtyErrorGrid);

            // No property yet
            var emptyRealtyGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            emptyRealtyGrid.SetBinding(IsVisibleProperty, new Binding("EmptyRealtyLoaded") { FallbackValue = false });
            emptyRealtyGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            emptyRealtyGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Star) });

            var emptyNewsContainer = new StackLayout { Padding = new Thickness(0d, 5d) };
            emptyNewsContainer.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor");
            Grid.SetRow(emptyNewsContainer, 0);
            newsList1 = new CollectionView
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10d, 0d, 10d, 0d),
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Horizontal)
                {
                    Span = 2,
                    HorizontalItemSpacing = 5d,
                    VerticalItemSpacing = 5d
                },
                ItemTemplate = new DataTemplate(new NewsList1Template { root = this }.LoadDataTemplate)
            };
            emptyNewsContainer.Children.Add(newsList1);
            emptyRealtyGrid.Children.Add(emptyNewsContainer);

            var welcomeContainer = new StackLayout
            {
                Padding = new Thickness(10d),
                Spacing = 10d,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(welcomeContainer, 1);
            var welcomeLabel = new Label
            {
                Text = (string)((IMarkupExtension)new Loc.Label { TT = Loc.TT.WELCOME_LABEL }).ProvideValue(null),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            welcomeLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            welcomeContainer.Children.Add(welcomeLabel);
            var toStartLabel = new Label
            {
                Text = (string)((IMarkupExtension)new Loc.Label { TT = Loc.TT.TO_START_LABEL }).ProvideValue(null),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            welcomeContainer.Children.Add(toStartLabel);
            var addRealtyButton = new Button
            {
                Margin = new Thickness(30d),
                Padding = new Thickness(20d),
                Text = (string)((IMarkupExtension)new Loc.Label { TT = Loc.TT.ADD_REALTY }).ProvideValue(null)
            };
            addRealtyButton.Clicked += Button_Clicked;
            addRealtyButton.SetDynamicResource(StyleProperty, "ButtonStyle1");
            welcomeContainer.Children.Add(addRealtyButton);
            emptyRealtyGrid.Children.Add(welcomeContainer);
            rootGrid.Children.Add(emptyRealtyGrid);

            // Properties loaded
            var realtyGrid = new Grid { RowSpacing = 0d };
            realtyGrid.SetBinding(IsVisibleProperty, new Binding("SomeRealtyLoaded") { FallbackValue = false });
            realtyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            realtyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            realtyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            realtyGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });

            carouselContainer = new StackLayout { VerticalOptions = LayoutOptions.Start };
            carouselContainer.SetDynamicResource(VisualElement.BackgroundColorProperty, "BarShellBackgroundColor");
            Grid.SetRow(carouselContainer, 0);
            carouselContainer.Children.Add(new RealtyView.RealtyCarouselView());
            realtyGrid.Children.Add(carouselContainer);

            var newsLoadingContainer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 16d
            };
            newsLoadingContainer.SetBinding(IsVisibleProperty, new Binding("WaitingForNews"));
            Grid.SetRow(newsLoadingContainer, 1);
            var newsSpinner = new ActivityIndicator
            {
                Margin = new Thickness(25d, 10d, 25d, 10d),
                HeightRequest = 50d,
                WidthRequest = 50d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            newsSpinner.SetBinding(IsVisibleProperty, new Binding("WaitingForNews"));
            newsSpinner.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("WaitingForNews"));
            newsLoadingContainer.Children.Add(newsSpinner);
            var newsLoadingLabel = new Label
            {
                Text = (string)((IMarkupExtension)new Loc.Label { TT = Loc.TT.NEWS_LOADING }).ProvideValue(null),
                Margin = new Thickness(10d, 10d, 10d, 10d),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            newsLoadingLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            newsLoadingContainer.Children.Add(newsLoadingLabel);
            realtyGrid.Children.Add(newsLoadingContainer);

            var newsContainer = new StackLayout
            {
                Padding = new Thickness(0d, 5d),
                HeightRequest = 100d
            };
            newsContainer.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor");
            Grid.SetRow(newsContainer, 1);
            newsContainer.SetBinding(IsVisibleProperty, new Binding("NewsAvailable"));
            newsList = new CollectionView
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10d, 0d, 10d, 0d),
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal) { ItemSpacing = 5d },
                ItemTemplate = new DataTemplate(new NewsListTemplate { root = this }.LoadDataTemplate)
            };
            newsContainer.Children.Add(newsList);
            realtyGrid.Children.Add(newsContainer);

            var urgentGrid = new Grid
            {
                Padding = new Thickness(5d),
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            urgentGrid.SetBinding(VisualElement.BackgroundColorProperty, new Binding("UrgentNotification.LightColorValue"));
            urgentGrid.SetBinding(IsVisibleProperty, new Binding("UrgentNotificationExists") { FallbackValue = false });
            Grid.SetRow(urgentGrid, 2);
            var urgentTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            urgentTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("OpenNotificationsCommand"));
            urgentGrid.GestureRecognizers.Add(urgentTap);
            urgentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            urgentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            urgentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var urgentIconSource = new FontImageSource { Size = 24d };
            urgentIconSource.SetBinding(FontImageSource.ColorProperty, new Binding("UrgentNotification.IconColorValue"));
            urgentIconSource.SetBinding(FontImageSource.GlyphProperty, new Binding("UrgentNotification.ParsedUnicodeIcon"));
            urgentIconSource.SetDynamicResource(FontImageSource.FontFamilyProperty, "FontAwesomeSolid");
            var urgentIcon = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                MinimumWidthRequest = 36d,
                WidthRequest = 36d,
                Margin = new Thickness(5d, 5d, 10d, 0d),
                Source = urgentIconSource
            };
            urgentGrid.Children.Add(urgentIcon);

            var urgentTextContainer = new StackLayout();
            Grid.SetColumn(urgentTextContainer, 1);
            var urgentText = new Label
            {
                TextColor = new Color(0.2, 0.2, 0.2, 1d),
                FontSize = 14d
            };
            urgentText.SetBinding(Label.TextProperty, new Binding("UrgentNotification.TextEllipsized"));
            urgentText.SetBinding(Label.FontAttributesProperty, new Binding("UrgentNotification.IsReadFontWeight"));
            urgentTextContainer.Children.Add(urgentText);
            urgentGrid.Children.Add(urgentTextContainer);
            realtyGrid.Children.Add(urgentGrid);

            var menuGrid = new Grid { Padding = new Thickness(14d) };
            menuGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "MenuBackground");
            Grid.SetRow(menuGrid, 3);
            MenuItemsCollectionView = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                FlowDirection = FlowDirection.LeftToRight,
                ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    Span = 2,
                    VerticalItemSpacing = 8d,
                    HorizontalItemSpacing = 8d
                },
                ItemTemplate = new DataTemplate(new MenuItemTemplate { root = this }.LoadDataTemplate)
            };
            MenuItemsCollectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("MenuItems"));
            MenuItemsCollectionView.SetBinding(SelectableItemsView.SelectedItemProperty, new Binding("CurrentMenuItem", BindingMode.TwoWay));
            MenuItemsCollectionView.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, new Binding("MenuItemSelectedCommand"));
            MenuItemsCollectionView.SelectionChanged += MenuItemsCollectionView_SelectionChanged;
            menuGrid.Children.Add(MenuItemsCollectionView);
            realtyGrid.Children.Add(menuGrid);

            rootGrid.Children.Add(realtyGrid);

            Content = rootGrid;
        }
    }
}
