/*
 * Builds the main page's layout in code and fills it from a LiMainViewModel that is created on the
 * first appearance. The root grid stacks four overlapping panels (waiting, load error, no
 * properties, properties loaded), and view model flags decide which of them is visible. On each
 * appearance the page restores authorization if needed, then reloads properties, news and the
 * urgent notification. It then gives the news to whichever of its two news lists the current panel
 * shows. Item layouts come from templates built in code or parsed from embedded XAML resources.
 */
using CarouselView.FormsPlugin.Abstractions;
using FFImageLoading.Forms;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.Views.RealtyView;
using Microcharts;
using PanCardView.EventArgs;
using SkiaSharp;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Loc = Welnolin.SmartCitySpace.Localization;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiMainPage : ContentPage, IRefreshableView
    {
        /// <summary>
        /// Created in OnAppearing only when no BindingContext exists yet; until then ReloadData
        /// does nothing.
        /// </summary>
        LiMainViewModel viewModel;
        /// <summary>
        /// Assigned in InitializeComponent: newsList1 is the two-row news grid in the no-property
        /// panel, newsList the single-row strip in the loaded panel.
        /// </summary>
        CollectionView newsList1, newsList, MenuItemsCollectionView;
        StackLayout carouselContainer;
        public LiMainPage()
        {            
            InitializeComponent();

            // Replaces the template set in InitializeComponent with one DataTemplate from the same
            // builder, so items get the same layout.
            newsList1.ItemTemplate = CreateNewsItemTemplate();
            InitSubscriptions();
        }

        private void PropertyCarusel_PositionSelected(object sender, PositionSelectedEventArgs e)
        {

        }
        
        async Task ReloadData(bool forceRefresh = false)
        {
            if (viewModel != null)
            {
                // Properties load first, so the EmptyRealtyLoaded check at the end reads the state
                // after this load.
                await viewModel?.LoadRealties(forceRefresh);

                viewModel.ResetMenuItems();
                // News loads only when the list is empty or a refresh is forced; with 3 cached
                // items and forceRefresh false, the call is skipped.
                if (viewModel.News.Count <= 0 | forceRefresh)
                    await viewModel?.LoadNews();
                if (viewModel.UrgentNotification == null | forceRefresh)
                    await viewModel?.LoadUrgentNotification();

                // Only the list in the visible panel gets a new source; the other keeps whatever
                // it had before.
                if (viewModel.EmptyRealtyLoaded)
                {
                    newsList1.ItemsSource = viewModel?.News;
                }
                else
                {
                    newsList.ItemsSource = viewModel?.News;
                }
            }
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            bool isFirstRun = false;
            InitSubscriptions();
            if (BindingContext == null)
            {
                // True only when this branch runs, so only the appearance that creates the view
                // model counts as a first run.
                isFirstRun = BindingContext == null;
                viewModel = new LiMainViewModel
                {
                    Navigation = Navigation
                };
                BindingContext = viewModel;
            }
            // Authorization is checked again after the restore attempt; if it still fails, nothing
            // loads and no message is sent.
            if (!AccountManager.IsAuthorized)
                await AppShell.RestoreAuth();
            if (AccountManager.IsAuthorized)
            {
                // The flag is cleared before the forced reload, so later appearances fall back to
                // ReloadData(false) unless something sets it again.
                if ((Shell.Current as AppShell).RealtyRefreshRequired | isFirstRun)
                {
                    (Shell.Current as AppShell).RealtyRefreshRequired = false;
                    await ReloadData(true);
                }
                else await ReloadData();

                // Sent after every authorized appearance, once the reload has finished, with the
                // current shell as sender.
                MessagingCenter.Send(Shell.Current, "NOTIFICATION_REFRESH");
            }
        }
        void InitSubscriptions()
        {
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void MenuItemsCollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        async Task CardsCV_ItemSwiped(PanCardView.CardsView view, ItemSwipedEventArgs args)
        {
        }

        public async void Refresh()
        {
        }

        async void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // Wired to the add-property button in the no-property panel; pushes onto the shell's
            // navigation stack.
            await Shell.Current.Navigation.PushAsync(new RealtyAddPage());
        }

        async void Button_Clicked_1(System.Object sender, System.EventArgs e)
        {

            // Handler of the reload button in the error panel; forcing the reload runs all three
            // loads regardless of cached data.
            await ReloadData(true);
        }

        private DataTemplate CreateNewsItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var root = new Grid();
                // Width comes from the NewsHeight resource (100, added in InitializeComponent), so
                // changing that resource resizes every tile.
                root.SetDynamicResource(VisualElement.WidthRequestProperty, "NewsHeight");
                root.ColumnDefinitions.Add(new ColumnDefinition());

                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // The source is newsList1, so the command resolves on the page's view model even
                // though each item's own context is a news item, which is passed as the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenNewsCommand", source: newsList1));
                root.GestureRecognizers.Add(tap);

                var container = new Grid();

                // Clipping to the frame gives the image its 5-unit rounded corners.
                var frame = new Frame
                {
                    Padding = new Thickness(0),
                    CornerRadius = 5,
                    HasShadow = false,
                    IsClippedToBounds = true,
                    HorizontalOptions = LayoutOptions.Start
                };

                var content = new Grid
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0)
                };

                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    DownsampleToViewSize = true,
                    Margin = new Thickness(0)
                };
                // Image, shade and title all sit in column 0 and overlap; children added later are
                // drawn on top.
                Grid.SetColumn(image, 0);
                image.SetBinding(CachedImage.SourceProperty, new Binding("ImageUrl"));
                content.Children.Add(image);

                // A 35% black layer dims the image so the white title stays readable.
                var shade = new BoxView
                {
                    BackgroundColor = Color.Black,
                    Opacity = 0.35
                };
                content.Children.Add(shade);

                var title = new Label
                {
                    TextColor = Color.White,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineHeight = 0.85
                };
                title.SetBinding(Label.TextProperty, new Binding("TitleEllipsized"));
                Grid.SetColumn(title, 0);
                content.Children.Add(title);

                frame.Content = content;
                container.Children.Add(frame);
                root.Children.Add(container);

                return root;
            });
        }

        /// <summary>
        /// Builds the whole page in code: resources, a Selected visual state for ContentView tiles,
        /// a call toolbar item, and the four state panels bound to WaitingForRealty (visible by
        /// default), RealtyLoadError, EmptyRealtyLoaded and SomeRealtyLoaded. In the loaded panel,
        /// the news spinner and the news strip share row 1 and are switched by WaitingForNews and
        /// NewsAvailable. The menu grid has two columns and binds its selection two-way to
        /// CurrentMenuItem.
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
            callItem.SetBinding(Xamarin.Forms.MenuItem.CommandProperty, new Binding("OpenContactsCommand"));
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

        class NewsList1Template
        {
            internal LiMainPage root;
            /// <summary>
            /// Builds a fresh item view on every call, which is the Func&lt;object&gt; form that
            /// the DataTemplate constructor expects.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateNewsItemTemplate().CreateContent();
        }

        class NewsListTemplate
        {
            internal LiMainPage root;
            internal object LoadDataTemplate() => root.LoadNewsItemTemplate();
        }

        /// <summary>
        /// The menu tile's layout is LiMainPage.xaml.
        /// </summary>
        class MenuItemTemplate
        {
            internal LiMainPage root;
            /// <summary>
            /// Parses the embedded XAML again on each call, so every menu item gets its own view
            /// instance.
            /// </summary>
            internal object LoadDataTemplate() => LoadXamlTile(".LiMainPage.xaml");
        }

        /// <summary>
        /// Loads a template's layout kept as a XAML resource (a page whose content is the tile).
        /// </summary>
        internal static View LoadXamlTile(string resourceSuffix)
        {
            var assembly = typeof(LiMainPage).Assembly;
            // First throws if no resource name ends with the suffix; if several match, the first
            // one listed is used.
            var name = assembly.GetManifestResourceNames().First(n => n.EndsWith(resourceSuffix));
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
            {
                var page = new ContentPage().LoadFromXaml(reader.ReadToEnd());
                var tile = page.Content;
                // Detaching the content from the temporary page lets the tile be given a new
                // parent in a collection cell.
                page.Content = null;
                return tile;
            }
        }
    }
}
