/*
 * Lists the cameras for the selected realty's primary account and handles opening one, toggling it
 * as a favourite, refreshing the list on the server and opening its stream in an external app. The
 * full list lives in cctvItemsInternal, and CCTVItems exposes either that list or a filtered
 * favourites copy, depending on IsAllCameras. Each command returns early while IsBusy is set or
 * when there is no realty or primary account. LoadAsync also runs on realty change and after a
 * server refresh.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.WebWork;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class CCTVListViewModel : CommonRealtyViewModel
    {
        private ObservableCollection<CCTVItem> cctvItemsInternal;

        public ObservableCollection<CCTVItem> CCTVItems
        {
            get
            {
                // IsAllCameras == 1 returns the live list; any other value returns a new
                // collection holding only the favourites, rebuilt on every read.
                if (IsAllCameras == 1)
                    return cctvItemsInternal;

                return new ObservableCollection<CCTVItem>(cctvItemsInternal.Where(x => x.IsFavorite));             
            }

            set
            {
                // The assigned value is not stored; the setter only raises a change notification.
                OnPropertyChanged(nameof(CCTVItems));
            }
        }

        public Command LoadCommand { get; set; }

        public Command GoToDetail { get; set; }

        public Command ChangeFavorite { get; set; }
        public Command OpenInExternalApp { get; set; }  
        public Command RefreshCamerasCommand { get; set; }
        public CCTVItem SelectedObject { get; set; }

        private ICCTVWebWork WebWork = DependencyService.Get<ICCTVWebWork>();

        public CCTVListViewModel()
        {
            Title = "Видеонаблюдение";

            CCTVItems = new ObservableCollection<CCTVItem>();
            cctvItemsInternal = new ObservableCollection<CCTVItem>();

            LoadCommand = new Command(async () => await LoadAsync());

            GoToDetail = new Command<object>(param =>
            {
                if (IsBusy)
                {
                    return;
                }

                if (SelectedRealty is null || SelectedRealty.PrimaryAccount is null)
                {
                    return;
                }

                try
                {
                    IsBusy = true;

                    var page = new CCTVPage();

                    // A non-CCTVItem parameter yields null, which is passed on into the detail
                    // model.
                    var cctvItem = param as CCTVItem;

                    var vm = new CCTVItemViewModel()
                    {
                        CCTVItem = cctvItem,
                        CurrentAccount = SelectedRealty.PrimaryAccount.AccountNumber
                        
                    };

                    page.BindingContext = vm;
                    // The camera page is pushed without a navigation bar, onto the MainPage
                    // navigation stack.
                    NavigationPage.SetHasNavigationBar(page, false);
                    Application.Current.MainPage.Navigation.PushAsync(page);
                }
                finally
                {
                    IsBusy = false;
                }
            });      
            
            ChangeFavorite = new Command<object>(async param =>
            {
                if (IsBusy)
                {
                    return;
                }

                if (SelectedRealty is null || SelectedRealty.PrimaryAccount is null)
                {
                    return;
                }

                try
                {
                    IsBusy = true;

                    var item = param as CCTVItem;

                    var result = await WebWork.ChangeCameraFavoriteStatus(item.CameraId, SelectedRealty.PrimaryAccount.Id, !item.IsFavorite);

                    // The local flag is flipped only when the server reports success, so a failed
                    // call leaves the star as it was.
                    if (result.Success)
                        item.IsFavorite = !item.IsFavorite;
                    // The favourites view is a filtered copy, so it is rebuilt to drop an unstarred camera.
                    OnPropertyChanged(nameof(CCTVItems));
                }
                finally
                {
                    IsBusy = false;
                }

            });         
            
            RefreshCamerasCommand = new Command<object>(async param =>
            {
                if (IsBusy)
                {
                    return;
                }

                if (SelectedRealty is null || SelectedRealty.PrimaryAccount is null)
                {
                    return;
                }

                try
                {
                    IsBusy = true;

                    // The local list is emptied before the server refresh, so the view shows no
                    // cameras until LoadAsync refills it.
                    cctvItemsInternal.Clear();

                    await WebWork.RefreshCameras(SelectedRealty.PrimaryAccount.AccountNumber);
                }
                finally
                {
                    // The busy flag must be cleared before LoadAsync runs, because LoadAsync
                    // returns at once while IsBusy is set.
                    IsBusy = false;
                }

                await LoadAsync();

            });  
            
            OpenInExternalApp = new Command<object>(async param =>
            {
                if(IsBusy)
                {
                    return;
                }

                if (SelectedRealty is null || SelectedRealty.PrimaryAccount is null)
                {
                    return;
                }

                IsBusy = true;
                try
                {
                    var cctvItem = param as CCTVItem;

                    // This early return still passes through the finally block, so IsBusy is
                    // reset.
                    if (cctvItem == null)
                        return;

                    var url = await WebWork.GetCCTVURLAsync(SelectedRealty.PrimaryAccount.AccountNumber, cctvItem.CameraId);

                    // Launch errors are caught separately, so a URL that fails to parse or open is
                    // still recorded without skipping the outer cleanup.
                    try
                    {
                        await Launcher.OpenAsync(new Uri(url));
                    }
                    catch (Exception ex)
                    {
                        App.RegisterException(ex);
                    }
                }
                catch (Exception ex)
                {
                    App.RegisterException(ex);
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Every realty change reloads the cameras for the new realty's primary account.
        /// </summary>
        public override async void OnRealtyChanged(Realty newRealty)
        {
            await LoadAsync();
        }

        public async Task LoadAsync()
        {
            if (IsBusy)
            {
                return;
            }

            if (SelectedRealty is null || SelectedRealty.PrimaryAccount is null)
            {
                // Stops the pull-to-refresh indicator even though nothing is loaded.
                IsRefreshing = false;
                return;
            }

            IsBusy = true;

            try
            {
                cctvItemsInternal.Clear();

                // The JSON is fetched as text and parsed in a separate step; each parsed camera is
                // appended to the freshly cleared internal list.
                var content = await WebWork.GetCCTVItemsJsonContentAsync(SelectedRealty.PrimaryAccount.AccountNumber);

                WebWork.ParseCCTVListJson(content).ForEach(each => cctvItemsInternal.Add(each));

                OnPropertyChanged(nameof(CCTVItems));

            }
            catch (Exception ex)
            {
                App.RegisterException(ex);

            }
            finally
            {
                IsBusy = false;
                // Both flags are reset whether loading succeeds or fails, so a failed load leaves
                // the list empty and the spinner stopped.
                IsRefreshing = false;
            }
        }



        private int isAllCameras;
        /// <summary>
        /// Setting this raises notifications for both itself and CCTVItems, so the view switches
        /// between all cameras and favourites at once.
        /// </summary>
        public int IsAllCameras
        {
            set
            {
                isAllCameras = value;
                OnPropertyChanged(nameof(IsAllCameras));
                OnPropertyChanged(nameof(CCTVItems));
            }

            get
            {
                return isAllCameras;
            }
        }
    }
}
