/*
 * Drives the main screen: it builds a feature menu from the flags of the selected realty, loads a
 * short news list and the newest urgent notification, and opens a page for whatever the user
 * picks. The menu is only built into a null or empty MenuItems collection, so theme and realty
 * changes drop the collection first and then call ResetMenuItems. Each ResetMenuItems call also
 * starts background loads of video and newspaper media, whose MediaViewModel instances broadcast
 * MEDIA_UPDATES through MessagingCenter; OnMediaUpdate turns those messages into the "new" badge
 * of the matching menu item. LoadNews and LoadUrgentNotification share the inherited IsBusy flag,
 * so whichever starts second returns without loading anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FFImageLoading.Svg.Forms;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.Views.Marketplace;
using Welnolin.SmartCitySpace.WebWork;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class LiMainViewModel : PropertyObjectsViewModel
    {
        /// <summary>
        /// Media type keys given to MediaViewModel.DataType and MenuItem.MediaDataType;
        /// MediaViewModel compares against the same literal strings, and OnMediaUpdate matches menu
        /// items by them.
        /// </summary>
        private const string YOUTUBE = "YOUTUBE";
        private const string NEWSPAPER = "NEWSPAPER";

        /// <summary>
        /// Replaced as a whole rather than edited: LoadNews assigns a new collection each time, and
        /// the setter raises the change so bindings pick up the new instance.
        /// </summary>
        private Collection<NewsDto> news;
        public Collection<NewsDto> News
        {
            get => news;
            set
            {
                news = value;
                OnPropertyChanged(nameof(News));
            }
        }

        /// <summary>
        /// Bound to the menu's selection; MenuItemSelectedCommand runs its action and then sets it
        /// back to null, so selecting the same item again counts as a new selection.
        /// </summary>
        private MenuItem currentMenuItem;

        public ObservableCollection<MenuItem> MenuItems { get; set; }
        public MenuItem CurrentMenuItem
        {
            get => currentMenuItem;
            set
            {
                currentMenuItem = value;
                OnPropertyChanged(nameof(CurrentMenuItem));
            }
        }

        public Command MenuItemSelectedCommand { get; set; }
        public Command OpenContactsCommand { get; set; }
        /// <summary>
        /// Used for the page pushes of OpenNewsCommand, OpenContactsCommand and every menu action
        /// except the problem-request one, which uses Shell.Current.Navigation; nothing in this
        /// class assigns it.
        /// </summary>
        public INavigation Navigation { get; set; }

        internal void RefreshState()
        {
        }

        /// <summary>
        /// Starts true and is cleared only by a successful LoadNews; a failed load leaves it true
        /// and sets NewsAvailable to false instead.
        /// </summary>
        public bool WaitingForNews { get; set; } = true;


        /// <summary>
        /// Sets up the commands and two MessagingCenter subscriptions; the menu itself is filled
        /// only by ResetMenuItems, and only once a realty is selected.
        /// </summary>
        public LiMainViewModel()
        {
            Title = ApplicationHostSettings.OrganizationName;
            News = new Collection<NewsDto>();

            MenuItemSelectedCommand = new Command(async () =>
            {
                // IsOpeningBusy drops selections while a previous action is still awaited, so
                // quick double taps do not push the same page twice.
                if (IsOpeningBusy) return;

                if (CurrentMenuItem == null) return;

                try
                {
                    IsOpeningBusy = true;
                    // Menu actions that do not catch their own exceptions let them through here;
                    // the finally below still clears IsOpeningBusy, but CurrentMenuItem then stays
                    // set.
                    await CurrentMenuItem?.ReactAction();
                    CurrentMenuItem = null;
                }
                finally
                {
                    IsOpeningBusy = false;
                }
            });

            // OpenNewsCommandActive is both the re-entry guard inside OpenNewsCommand and the
            // value its can-execute delegate returns.
            OpenNewsCommandActive = true;
            OpenNewsCommand = new Command<object>(async x =>
            {
                if (x is NewsDto news)
                {
                    // Arguments that are not a NewsDto are ignored, and a second tap while the
                    // page push is being awaited returns here.
                    if (!OpenNewsCommandActive) return;
                    try
                    {
                        OpenNewsCommandActive = false;
                        // WebViewPage receives only the news item's Url string as its binding
                        // context.
                        var page = new WebViewPage
                        {
                            BindingContext = news.Url,
                            Title = Text.Get(TT.NEWS_ITEM, Lan.CURRENT)
                        };
                        await Navigation.PushAsync(page);
                    }
                    finally
                    {
                        OpenNewsCommandActive = true;
                    }
                }
            }, y => OpenNewsCommandActive);

            OpenContactsCommand = new Command(async () =>
            {
                var page = new OrganizationContactsPage();
                await Navigation.PushAsync(page);
            });
            OpenNotificationsCommand = new Command(async () =>
            {
                // Notifications are reached by Shell route rather than through Navigation, so this
                // command works without Navigation being set.
                await Shell.Current.GoToAsync("//app/common/notifications");
            });

            // ModeChanged messages from App rebuild the menu; MEDIA_UPDATES messages from
            // MediaCache, sent by MediaViewModel and by the newspaper menu action, switch a menu
            // item's badge.
            MessagingCenter.Subscribe<App, Applied.Theme>(this, nameof(App.ModeChanged), OnModeChanged);
            MessagingCenter.Subscribe<MediaCache, MediaCacheArgs>(this, nameof(MediaCache.MEDIA_UPDATES), OnMediaUpdate);
        }

        /// <summary>
        /// Setting MenuItems to null makes ResetMenuItems create a new collection, which passes its
        /// empty-collection check and is filled again.
        /// </summary>
        private void OnModeChanged(App arg1, Applied.Theme arg2)
        {
            MenuItems = null;
            ResetMenuItems();
        }

        /// <summary>
        /// Realty whose features the current menu reflects, kept between calls of OnRealtyChanged.
        /// </summary>
        private Realty menuRealty;

        public override void OnRealtyChanged(Realty newRealty)
        {
            // The menu follows the selected realty's features: rebuilt as on a theme change, only
            // when another realty than the one it was built for is selected.
            if (newRealty?.Id == menuRealty?.Id) return;
            // A null realty is stored too; if the next realty is also null, both ids are null and
            // compare equal, so that call returns early. Example: stored id 5 and new id 5
            // returns; new id 7 rebuilds.
            menuRealty = newRealty;
            MenuItems = null;
            ResetMenuItems();
        }

        private void OnMediaUpdate(MediaCache arg1, MediaCacheArgs arg2)
        {
            // MEDIA_UPDATES is also sent from the Task.Run loads started by ResetMenuItems, so the
            // badge change is moved to the main thread before it touches a bound item.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Only the first item with that MediaDataType is updated. YOUTUBE updates match
                // nothing because only the newspaper item sets MediaDataType, and a null MenuItems
                // is skipped.
                var item = MenuItems?.Where(x => x.MediaDataType == arg2.DataType)?.FirstOrDefault();
                if (item != null)
                {
                    item.IsNewIndicatorVisible = arg2.HasNewRecords;
                }
            });
        }

        /// <summary>
        /// Builds the menu into MenuItems with one item per allowed feature of SelectedRealty, in a
        /// fixed order, then raises the change and starts the media loads. With no SelectedRealty,
        /// or with items already present, it only raises the change and starts the loads.
        /// </summary>
        public void ResetMenuItems()
        {

            if (MenuItems == null)
            {
                MenuItems = new ObservableCollection<MenuItem>();
            }
            // The menu is built only once per collection. It is skipped while the collection
            // already has items; OnModeChanged and OnRealtyChanged set MenuItems to null first.
            if (SelectedRealty != null && MenuItems.Count <= 0)
            {
                // Always null here, so every icon is requested with a null theme.
                string theme = null;
                if (SelectedRealty.TransferMetersAllowed)
                {
                    MenuItems.Add(new MenuItem
                    {
                        IconSource = SvgImageSource.FromResource(App.GetResource("MeterMenuIcon.svg", theme), Assembly.Load(App.GetResourceAssembly())),
                        Title = Text.Get(TT.MENU_TRANSFER_METERS, Lan.CURRENT),
                        ReactAction = async () =>
                        {
                            // Each action creates a fresh page and view model, so every open
                            // starts with new state; the analytics event is sent only after the
                            // push has completed.
                            var page = new TransferMeters
                            {
                                BindingContext = new Views.TransferMetersViewModel()
                            };
                            await Navigation.PushAsync(page);
                            Analytics.TrackEvent("MainMenu", new Dictionary<string, string> { { "Page", "TransferMeters" } });
                        }
                    });
                }
                if (SelectedRealty.BillsAllowed)
                {
                    MenuItems.Add(new MenuItem
                    {
                        IconSource = SvgImageSource.FromResource(App.GetResource("PayMenuIcon.svg", theme), Assembly.Load(App.GetResourceAssembly())),
                        Title = Text.Get(TT.MENU_BILLS_AND_PAYS, Lan.CURRENT),
                        ReactAction = async () =>
                        {
                            // One account opens its bills and payments directly; any other count,
                            // zero included, opens the list page bound to the realty. Example:
                            // Accounts.Count 1 opens BillsPaymentsPage for Accounts[0], while
                            // Count 3 opens BillsListPage.
                            if (SelectedRealty.Accounts.Count == 1)
                            {
                                var vm = new AccountViewModel();
                                vm.Account = SelectedRealty.Accounts[0];
                                vm.SelectedRealty = SelectedRealty;

                                var page = new BillsPaymentsPage
                                {
                                    BindingContext = vm
                                };
                                await Navigation.PushAsync(page);

                            }
                            else
                            {
                                var page = new BillsListPage
                                {
                                    BindingContext = SelectedRealty
                                };
                                await Navigation.PushAsync(page);
                            }
                            Analytics.TrackEvent("MainMenu", new Dictionary<string, string> { { "Page", "Bills" } });
                        }
                    });
                }
                if (SelectedRealty.AppealsAllowed)
                {
                    MenuItems.Add(new MenuItem
                    {
                        IconSource = SvgImageSource.FromResource(App.GetResource("AppealMenuIcon.svg", theme), Assembly.Load(App.GetResourceAssembly())),
                        Title = Text.Get(TT.MENU_APPEALS, Lan.CURRENT),
                        ReactAction = async () =>
                        {
                            var page = new AppealsListPage();
                            var vm = new AppealsViewModel();
                            page.BindingContext = vm;
                            page.Title = Text.Get(TT.MENU_APPEALS, Lan.CURRENT);
                            await Navigation.PushAsync(page);
                            Analytics.TrackEvent("MainMenu", new Dictionary<string, string> { { "Page", "Appeals" } });
                        }
                    });
                }
                if (SelectedRealty.ProblemRequestAllowed)
                {
                    MenuItems.Add(new MenuItem
                    {
                        IconSource = SvgImageSource.FromResource(App.GetResource("ProblemRequestMenuIcon.svg", theme), Assembly.Load(App.GetResourceAssembly())),
                        Title = Text.Get(TT.MENU_PROBLEM_REQUEST, Lan.CURRENT),
                        ReactAction = async () =>
                        {
                            // This action catches and registers its own failures, so
                            // MenuItemSelectedCommand still clears CurrentMenuItem afterwards.
                            try
                            {
                                var page = new ProblemRequestListPage();
                                var vm = new ProblemRequestsViewModel();
                                page.BindingContext = vm;
                                page.Title = Text.Get(TT.MENU_PROBLEM_REQUEST, Lan.CURRENT);
                                await Shell.Current.Navigation.PushAsync(page);
                                Analytics.TrackEvent("MainMenu", new Dictionary<string, string> { { "Page", "ProblemRequests" } });
                            }
                            catch (Exception e)
                            {
                                App.RegisterException(e);
                            }
                        }
                    });
                }
                if (SelectedRealty.MarketplaceAllowed)
                {
                    MenuItems.Add(new MenuItem
                    {
                        IconSource = SvgImageSource.FromResource(App.GetResource("MarketplaceMenuIcon.svg", theme), Assembly.Load(App.GetResourceAssembly())),
                        Title = Text.Get(TT.MENU_MARKETPLACE, Lan.CURRENT),
                        ReactAction = async () =>
                        {
                            var page = new MarketplaceCategoryListPage
                            {
                                BindingContext = new ViewModels.Marketplace.MarketplaceMainViewModel()
                            };
                            await Navigation.PushAsync(page);
                            Analytics.TrackEvent("MainMenu", new Dictionary<string, string> { { "Page", "Marketplace" } });
                        }
                    });
                }
                if (SelectedRealty.CCTVAllowed)
                {
                    MenuItems.Add(new MenuItem
                    {
                        IconSource = SvgImageSource.FromResource(App.GetResource("CCTVMenuIcon.svg", theme), Assembly.Load(App.GetResourceAssembly())),
                        Title = Text.Get(TT.MENU_CCTV, Lan.CURRENT),
                        ReactAction = async () =>
                        {
                            var page = new CCTVListPage();
                            var vm = new CCTVListViewModel();
                            page.BindingContext = vm;
                            page.Title = Text.Get(TT.MENU_CCTV, Lan.CURRENT);
                            await Navigation.PushAsync(page);
                            Analytics.TrackEvent("MainMenu", new Dictionary<string, string> { { "Page", "CCTV" } });
                        }
                    });
                }
                if (SelectedRealty.PollAllowed)
                {
                    MenuItems.Add(new MenuItem
                    {
                        IconSource = SvgImageSource.FromResource(App.GetResource("PollMenuIcon.svg", theme), Assembly.Load(App.GetResourceAssembly())),
                        Title = Text.Get(TT.MENU_POLLS, Lan.CURRENT),
                        ReactAction = async () =>
                        {
                            var page = new PollsListPage();
                            var vm = new PollsViewModel();
                            page.BindingContext = vm;
                            page.Title = Text.Get(TT.MENU_POLLS, Lan.CURRENT);
                            await Navigation.PushAsync(page);
                            Analytics.TrackEvent("MainMenu", new Dictionary<string, string> { { "Page", "Polls" } });
                        }
                    });
                }
                if (SelectedRealty.NewsAllowed)
                {
                    MenuItems.Add(new MenuItem
                    {
                        IconSource = SvgImageSource.FromResource(App.GetResource("NewsMenuIcon.svg", theme), Assembly.Load(App.GetResourceAssembly())),
                        Title = Text.Get(TT.MENU_NEWS, Lan.CURRENT),
                        ReactAction = async () =>
                        {
                            try
                            {
                                // The URL of the news list page is requested from the web service
                                // at tap time for the organization alias; if the request fails,
                                // the error is registered and no page opens.
                                var newsUrl = await DependencyService.Get<INewsWebWork>().GetNewsListUrl(ApplicationHostSettings.OrganizationNameAlias);
                                var page = new WebViewPage
                                {
                                    BindingContext = newsUrl,
                                    Title = Text.Get(TT.MENU_NEWS, Lan.CURRENT)
                                };
                                await Navigation.PushAsync(page);
                                Analytics.TrackEvent("MainMenu", new Dictionary<string, string> { { "Page", "News" } });
                            }
                            catch (Exception e)
                            {
                                App.RegisterException(e);
                            }
                        }
                    });
                }
                if (SelectedRealty.NewspapersAllowed)
                {
                    // MediaDataType ties this item to NEWSPAPER media updates, which makes it the
                    // item whose badge OnMediaUpdate switches.
                    MenuItems.Add(new MenuItem
                    {
                        IconSource = SvgImageSource.FromResource(App.GetResource("NewspaperMenuIcon.svg", theme), Assembly.Load(App.GetResourceAssembly())),
                        Title = Text.Get(TT.MENU_NEWSPAPER, Lan.CURRENT),
                        MediaDataType = NEWSPAPER,
                        ReactAction = async () =>
                        {
                            try
                            {
                                var page = new MediaListPage();
                                var vm = new MediaViewModel() { DataType = NEWSPAPER };
                                page.BindingContext = vm;
                                page.Title = Text.Get(TT.MENU_NEWSPAPER, Lan.CURRENT);
                                // Sending HasNewRecords false before the push hides this item's
                                // badge through OnMediaUpdate once the user opens the newspapers.
                                MessagingCenter.Send(MediaCache.Instance, MediaCache.MEDIA_UPDATES, new MediaCacheArgs { HasNewRecords = false, DataType = NEWSPAPER });
                                await Navigation.PushAsync(page);
                                Analytics.TrackEvent("MainMenu", new Dictionary<string, string> { { "Page", "Newspaper" } });
                            }
                            catch (Exception e)
                            {
                                App.RegisterException(e);
                            }
                        }
                    });
                }
                if (SelectedRealty.MetersAllowed)
                {
                    MenuItems.Add(new MenuItem
                    {
                        IconSource = SvgImageSource.FromResource(App.GetResource("MeterInfoMenuIcon.svg", theme), Assembly.Load(App.GetResourceAssembly())),
                        Title = Text.Get(TT.MENU_METERS, Lan.CURRENT),
                        ReactAction = async () =>
                        {
                            var page = new MetersPage
                            {
                                BindingContext = new MetersViewModel()
                            };
                            await Navigation.PushAsync(page);
                            Analytics.TrackEvent("MainMenu", new Dictionary<string, string> { { "Page", "Meters" } });
                        }
                    });
                }
            }
            // Raised even when nothing was rebuilt, so bindings receive the current collection
            // after OnModeChanged or OnRealtyChanged replaced it.
            OnPropertyChanged(nameof(MenuItems));

            // Both loads run on every call, whether or not the menu was rebuilt. The view models
            // are discarded; what matters are the side effects of their GetListData, which saves
            // the first page to MediaCache and sends MEDIA_UPDATES when newer records exist.
            Task.Run(() =>
            {
                new MediaViewModel { DataType = YOUTUBE }.LoadCommand.Execute(null);
                new MediaViewModel { DataType = NEWSPAPER }.LoadCommand.Execute(null);
            });

        }

        public bool NewsAvailable { get; set; }
        /// <summary>
        /// Fetches the first 16 news items (offset 0) for the organization alias. It returns at
        /// once while IsBusy is set, including while LoadUrgentNotification is running.
        /// </summary>
        public async Task LoadNews(bool forceRefresh = false)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                var news = await DependencyService.Get<INewsWebWork>().GetNewsAsync(ApplicationHostSettings.OrganizationNameAlias, 0, 16);
                // An ObservableCollection fits the Collection-typed property because it derives
                // from Collection; News is raised again below, together with the two values that
                // depend on it.
                News = new ObservableCollection<NewsDto>(news);
                WaitingForNews = false;
                NewsAvailable = News.Count > 0;
                OnPropertyChanged(nameof(News));
                OnPropertyChanged(nameof(WaitingForNews));
                OnPropertyChanged(nameof(NewsAvailable));
            }
            catch (Exception e)
            {
                App.RegisterException(e);
                // On failure, News and WaitingForNews keep their previous values; only
                // NewsAvailable is turned off.
                NewsAvailable = false;
                OnPropertyChanged(nameof(NewsAvailable));
            }
            finally
            {
                IsBusy = false;
            }
        }
        public Command OpenNewsCommand { get; set; }
        public bool OpenNewsCommandActive { get; set; }

        public Command OpenNotificationsCommand { get; set; }

        /// <summary>
        /// Guard flag of MenuItemSelectedCommand, set only while a menu action is being awaited.
        /// </summary>
        public bool IsOpeningBusy { get; set; }

        public Notification UrgentNotification { get; set; }
        public bool UrgentNotificationExists { get; set; }

        /// <summary>
        /// Requests at most one urgent notification (offset 0, limit 1) and exposes it along with a
        /// visibility flag. Like LoadNews, it returns at once while IsBusy is set; on failure it
        /// keeps the previous notification and flag.
        /// </summary>
        public async Task LoadUrgentNotification(bool forceRefresh = false)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                var notifications = await DependencyService.Get<INotificationWebWork>().GetUrgentNotifications(0, 1);
                // FirstOrDefault yields null for an empty result, which sets
                // UrgentNotificationExists to false.
                UrgentNotification = notifications.FirstOrDefault();
                UrgentNotificationExists = UrgentNotification != null;
                OnPropertyChanged(nameof(UrgentNotification));
                OnPropertyChanged(nameof(UrgentNotificationExists));
            }
            catch (Exception e)
            {
                App.RegisterException(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

    }

    /// <summary>
    /// One menu entry: icon, title, the async action run on selection, and the media type that
    /// links it to MEDIA_UPDATES badges. Only IsNewIndicatorVisible raises PropertyChanged; the
    /// other values are set once, when the item is created.
    /// </summary>
    public class MenuItem : INotifyPropertyChanged
    {
        private bool isNewIndicatorVisible;

        public ImageSource IconSource { get; set; }
        public string Title { get; set; }
        public Func<Task> ReactAction { get; set; }
        public bool IsNewIndicatorVisible { get => isNewIndicatorVisible; set { isNewIndicatorVisible = value; OnPropertyChanged(); } }
        public string MediaDataType { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate; CallerMemberName supplies the setter's
            // property name.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
