/*
 * Builds a home page in code: a realty carousel with loading and welcome states, a horizontal news
 * strip, an urgent notification banner and a two-column menu grid, all bound to a LiMainViewModel.
 * ReloadData creates that view model. It runs when the page appears and when Refresh is called. It
 * is forced when an "Auth" or "Realties" message arrives from a non-null sender. Focusing the page
 * only runs the shell's authentication check.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CarouselView.FormsPlugin.Abstractions;
using PanCardView.EventArgs;
using PanCardView;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.WebWork;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Views.RealtyView;
using Xamarin.Essentials;
using Plugin.Fingerprint;
using Com.OneSignal.Abstractions;
using Xamarin.Auth;
using Welnolin.SmartCitySpace.Localization;
using Label = Xamarin.Forms.Label;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiMainPageOld : ContentPage, IRefreshableView
    {
        LiMainViewModel viewModel;
        Xamarin.Forms.CarouselView CardsCV;
        IndicatorView indicatorView;
        CollectionView newsList, MenuItemsCollectionView;
        public LiMainPageOld()
        {
            InitializeComponent();

            Focused += LiMainPage_Focused;

            // A forced reload replaces the view model even when one already exists, so these
            // messages always rebuild the page's data.
            MessagingCenter.Subscribe<IAuthenticator>(this, "Auth", async (sender) =>
            {
                if (sender != null)
                {
                    MessagingCenter.Send(Shell.Current, "NOTIFICATION_REFRESH");
                    await ReloadData(true);
                }
            });

            MessagingCenter.Subscribe<IRealtyWebWork>(this, "Realties", async (sender) =>
            {
                if (sender != null)
                {
                    await ReloadData(true);
                }
            });
        }

        async void LiMainPage_Focused(object sender, FocusEventArgs e)
        {
            try
            {
               // Exceptions from the shell check are discarded here rather than escaping the async
               // void handler.
               await ((AppShell)Shell.Current).AuthCheck();
            }
            catch { }
        }

        private void PropertyCarusel_PositionSelected(object sender, PositionSelectedEventArgs e)
        {
        }

        public async Task ReloadData(bool forceRefresh = false)
        {
            // Without forceRefresh, a page that already has a binding context keeps it, so
            // appearing again loads nothing.
            if (BindingContext == null || forceRefresh)
            {
                BindingContext = viewModel = new LiMainViewModel() { Navigation = Navigation };

                if (viewModel == null)
                {
                    return;
                }

                // Loads run in sequence: realties, then news, then the urgent notification. Only
                // realties receive the forceRefresh flag; the other two always get false.
                await viewModel?.LoadRealties(forceRefresh);
                await viewModel?.LoadNews(false);
                await viewModel?.LoadUrgentNotification(false);

                // The menu list is given the loaded menu items directly once all three loads have
                // finished.
                MenuItemsCollectionView.ItemsSource = viewModel.MenuItems;
            }
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            await ReloadData(false);
            MessagingCenter.Send(Shell.Current, "NOTIFICATION_REFRESH");
        }

        private void MenuItemsCollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private async Task CardsCV_ItemSwiped(CardsView view, ItemSwipedEventArgs args)
        {
        }

        public async void Refresh()
        {
            await ReloadData(false);
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.Navigation.PushAsync(new Views.RealtyView.RealtyAddPage(), true);
        }

        private static string Translate(TT key)
        {
            // Resolves a localized string by running the Localization.Label markup extension with
            // a null service provider.
            return (string)((Xamarin.Forms.Xaml.IMarkupExtension)new Localization.Label { TT = key }).ProvideValue(null);
        }

        /// <summary>
        /// The main grid has a fixed 90-unit header row and a star row for news. The banner row
        /// sizes to its content. The menu row has three star shares, so spare height splits one
        /// part to news and three to the menu.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetBinding(TitleProperty, "Title");
            SetDynamicResource(StyleProperty, "ContentPageStyle");

            Resources.Add("HeaderHeight", 120d);
            Resources.Add("NewsHeight", 100d);
            Resources.Add("IsLoading", true);
            Resources.Add("IsLoadingNegate", false);
            Resources.Add(new Style(typeof(ContentView))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = VisualStateManager.VisualStateGroupsProperty,
                        Value = new VisualStateGroupList
                        {
                            new VisualStateGroup
                            {
                                Name = "CommonStates",
                                States =
                                {
                                    new VisualState { Name = "Normal" },
                                    new VisualState
                                    {
                                        Name = "Selected",
                                        Setters =
                                        {
                                            new Setter
                                            {
                                                Property = BackgroundColorProperty,
                                                Value = new Xamarin.Forms.Internals.DynamicResource("LightBackgroundColor")
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });

            var callIcon = new FontImageSource { Color = Color.White, Glyph = "\uF095", Size = 24 };
            callIcon.SetDynamicResource(FontImageSource.FontFamilyProperty, "FontAwesomeSolid");
            var callItem = new ToolbarItem { Text = "Call", IconImageSource = callIcon };
            callItem.SetBinding(ToolbarItem.CommandProperty, "OpenContactsCommand");
            ToolbarItems.Add(callItem);

            var negateBoolean = (IValueConverter)Application.Current.Resources["negateBoolean"];

            var mainGrid = new Grid { RowSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(90) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });

            // Header: realty loading state, welcome prompt or realty carousel
            var headerStack = new StackLayout();

            var loadingView = new ContentView();
            loadingView.SetBinding(IsVisibleProperty, "WaitingForRealty");
            loadingView.SetDynamicResource(BackgroundColorProperty, "PrimaryColor");
            loadingView.SetDynamicResource(MinimumHeightRequestProperty, "HeaderHeight");

            var loadingStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 10,
                Padding = 0
            };

            var realtyIndicator = new ActivityIndicator
            {
                Margin = 0,
                Color = Color.White,
                HeightRequest = 50,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.Center
            };
            realtyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "WaitingForRealty");
            realtyIndicator.SetBinding(IsVisibleProperty, "WaitingForRealty");
            loadingStack.Children.Add(realtyIndicator);

            var loadingLabel = new Label
            {
                Text = Translate(TT.DATA_LOADING),
                Margin = 0,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center
            };
            loadingLabel.SetDynamicResource(Label.TextColorProperty, "BarShellTextColor");
            loadingStack.Children.Add(loadingLabel);

            loadingView.Content = loadingStack;
            headerStack.Children.Add(loadingView);

            var cardsView = new ContentView();
            cardsView.SetBinding(IsVisibleProperty, new Binding("WaitingForRealty", converter: negateBoolean));

            var cardsStack = new StackLayout { Spacing = 0, Padding = 0, Margin = 0 };

            var welcomeStack = new StackLayout
            {
                Padding = 10,
                Margin = 20,
                Spacing = 10,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };
            welcomeStack.SetBinding(IsVisibleProperty, new Binding("IsRealtyListEmpty") { FallbackValue = "False" });

            var welcomeLabel = new Label
            {
                Text = Translate(TT.WELCOME_LABEL),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            welcomeLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            welcomeStack.Children.Add(welcomeLabel);

            var toStartLabel = new Label
            {
                Text = Translate(TT.TO_START_LABEL),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            welcomeStack.Children.Add(toStartLabel);

            var addRealtyButton = new Button
            {
                Margin = 30,
                Padding = 20,
                Text = Translate(TT.ADD_REALTY)
            };
            addRealtyButton.Clicked += Button_Clicked;
            addRealtyButton.SetDynamicResource(StyleProperty, "ButtonStyle1");
            welcomeStack.Children.Add(addRealtyButton);

            cardsStack.Children.Add(welcomeStack);

            indicatorView = new IndicatorView
            {
                SelectedIndicatorColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0, 0, 0, 20)
            };
            indicatorView.SetDynamicResource(IndicatorView.IndicatorColorProperty, "PrimaryLightColor");
            indicatorView.SetDynamicResource(BackgroundColorProperty, "BarShellBackgroundColor");

            CardsCV = new Xamarin.Forms.CarouselView
            {
                IndicatorView = indicatorView,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            CardsCV.SetBinding(IsVisibleProperty, new Binding("IsRealtyListEmpty", converter: negateBoolean) { FallbackValue = "False" });
            CardsCV.SetDynamicResource(BackgroundColorProperty, "BarShellBackgroundColor");
            CardsCV.SetBinding(ItemsView.ItemsSourceProperty, "Realties");
            CardsCV.SetBinding(Xamarin.Forms.CarouselView.CurrentItemProperty, "SelectedRealty");

            var realtyTemplateLoader = new RealtyCardTemplate { root = this };
            var realtyTemplate = new DataTemplate(realtyTemplateLoader.LoadDataTemplate);
            realtyTemplateLoader.parentValues = new object[] { realtyTemplate, CardsCV, cardsStack, cardsView, headerStack, mainGrid, this };
            CardsCV.ItemTemplate = realtyTemplate;

            cardsStack.Children.Add(CardsCV);
            cardsStack.Children.Add(indicatorView);

            cardsView.Content = cardsStack;
            headerStack.Children.Add(cardsView);

            mainGrid.Children.Add(headerStack);

            // News loading state
            var newsLoadingStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 16
            };
            newsLoadingStack.SetBinding(IsVisibleProperty, "WaitingForNews");
            Grid.SetRow(newsLoadingStack, 1);

            var newsIndicator = new ActivityIndicator
            {
                Margin = new Thickness(25, 10, 25, 10),
                HeightRequest = 50,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            newsIndicator.SetBinding(IsVisibleProperty, "WaitingForNews");
            newsIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "WaitingForNews");
            newsLoadingStack.Children.Add(newsIndicator);

            var newsLoadingLabel = new Label
            {
                Text = Translate(TT.NEWS_LOADING),
                Margin = new Thickness(10, 10, 10, 10),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            newsLoadingLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            newsLoadingStack.Children.Add(newsLoadingLabel);

            mainGrid.Children.Add(newsLoadingStack);

            // News list
            var newsStack = new StackLayout { Padding = new Thickness(0, 5) };
            newsStack.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            Grid.SetRow(newsStack, 1);

            newsList = new CollectionView
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 0, 10, 0),
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Horizontal)
                {
                    Span = 1,
                    HorizontalItemSpacing = 5,
                    VerticalItemSpacing = 10
                }
            };
            newsList.SetBinding(IsVisibleProperty, new Binding("WaitingForNews", converter: negateBoolean));
            newsList.SetBinding(ItemsView.ItemsSourceProperty, "News");

            var newsTemplateLoader = new NewsItemTemplate { root = this };
            var newsTemplate = new DataTemplate(newsTemplateLoader.LoadDataTemplate);
            newsTemplateLoader.parentValues = new object[] { newsTemplate, newsList, newsStack, mainGrid, this };
            newsList.ItemTemplate = newsTemplate;

            newsStack.Children.Add(newsList);
            mainGrid.Children.Add(newsStack);

            // Urgent notification banner
            var urgentGrid = new Grid
            {
                Padding = 5,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            urgentGrid.SetBinding(BackgroundColorProperty, "UrgentNotification.LightColorValue");
            urgentGrid.SetBinding(IsVisibleProperty, new Binding("UrgentNotificationExists") { FallbackValue = "False" });
            Grid.SetRow(urgentGrid, 2);

            var urgentTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            urgentTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenNotificationsCommand");
            urgentGrid.GestureRecognizers.Add(urgentTap);

            urgentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            urgentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            urgentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var urgentIconSource = new FontImageSource { Size = 24 };
            urgentIconSource.SetBinding(FontImageSource.ColorProperty, "UrgentNotification.IconColorValue");
            urgentIconSource.SetBinding(FontImageSource.GlyphProperty, "UrgentNotification.ParsedUnicodeIcon");
            urgentIconSource.SetDynamicResource(FontImageSource.FontFamilyProperty, "FontAwesomeSolid");

            var urgentIcon = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                MinimumWidthRequest = 36,
                WidthRequest = 36,
                Margin = new Thickness(5, 5, 10, 0),
                Source = urgentIconSource
            };
            urgentGrid.Children.Add(urgentIcon);

            var urgentTextStack = new StackLayout();
            Grid.SetColumn(urgentTextStack, 1);

            var urgentText = new Label
            {
                TextColor = Color.FromHex("#333333"),
                FontSize = 14
            };
            urgentText.SetBinding(Label.TextProperty, "UrgentNotification.TextEllipsized");
            urgentText.SetBinding(Label.FontAttributesProperty, "IsReadFontWeight");
            urgentTextStack.Children.Add(urgentText);

            urgentGrid.Children.Add(urgentTextStack);
            mainGrid.Children.Add(urgentGrid);

            // Menu
            var menuGrid = new Grid { Padding = 14 };
            menuGrid.SetDynamicResource(BackgroundColorProperty, "MenuBackground");
            Grid.SetRow(menuGrid, 3);

            MenuItemsCollectionView = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                FlowDirection = FlowDirection.LeftToRight,
                ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    Span = 2,
                    VerticalItemSpacing = 8,
                    HorizontalItemSpacing = 8
                }
            };
            MenuItemsCollectionView.SetBinding(IsVisibleProperty, new Binding("IsRealtyListEmpty", converter: negateBoolean));
            MenuItemsCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "MenuItems");
            MenuItemsCollectionView.SetBinding(SelectableItemsView.SelectedItemProperty, "CurrentMenuItem", BindingMode.TwoWay);
            MenuItemsCollectionView.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, "MenuItemSelectedCommand");
            MenuItemsCollectionView.SelectionChanged += MenuItemsCollectionView_SelectionChanged;

            var menuTemplateLoader = new MenuItemTemplate { root = this };
            var menuTemplate = new DataTemplate(menuTemplateLoader.LoadDataTemplate);
            menuTemplateLoader.parentValues = new object[] { menuTemplate, MenuItemsCollectionView, menuGrid, mainGrid, this };
            MenuItemsCollectionView.ItemTemplate = menuTemplate;

            menuGrid.Children.Add(MenuItemsCollectionView);
            mainGrid.Children.Add(menuGrid);

            Content = mainGrid;
        }

        class RealtyCardTemplate
        {
            internal LiMainPageOld root;
            internal object[] parentValues;
            /// <summary>
            /// Each realty card is built from the XAML resource named by this suffix through
            /// LiMainPage.LoadXamlTile.
            /// </summary>
            internal object LoadDataTemplate() => LiMainPage.LoadXamlTile(".LiMainPageOld.RealtyCard.xaml");
        }

        class NewsItemTemplate
        {
            internal LiMainPageOld root;
            internal object[] parentValues;
            /// <summary>
            /// Each news item is a new label bound to the item's ellipsized title.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var title = new Label();
                title.SetBinding(Label.TextProperty, "TitleEllipsized");
                return title;
            }
        }

        class MenuItemTemplate
        {
            internal LiMainPageOld root;
            internal object[] parentValues;
            internal object LoadDataTemplate() => LiMainPage.LoadXamlTile(".LiMainPage.xaml");
        }
    }
}
