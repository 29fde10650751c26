using CarouselView.FormsPlugin.Abstractions;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.ViewModels.RealtyViewModels;
using Welnolin.SmartCitySpace.Views.RealtyView;
using Microcharts;
using PanCardView.EventArgs;
using SkiaSharp;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiMainPage : ContentPage, IRefreshableView
    {
        LiMainViewModel viewModel;
        public LiMainPage()
        {            
            InitializeComponent();
            InitSubscriptions();
        }

        private void PropertyCarusel_PositionSelected(object sender, PositionSelectedEventArgs e)
        {

        }
        
        async Task ReloadData(bool forceRefresh = false)
        {
            if (viewModel != null)
            {
                await viewModel?.LoadRealties(forceRefresh);

                viewModel.ResetMenuItems();
                // Non-short-circuit | evaluates both sides; news is fetched when the list is empty
                // or a forced refresh was asked for.
                if (viewModel.News.Count <= 0 | forceRefresh)
                    await viewModel?.LoadNews();
                if (viewModel.UrgentNotification == null | forceRefresh)
                    await viewModel?.LoadUrgentNotification();

                // The layout shown depends on whether an empty realty set was loaded, so news is
                // bound to whichever list that layout uses.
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
                // isFirstRun is true only on the first appearance, when no view model has been
                // bound yet; it forces a full reload of realties, news and the urgent notice.
                isFirstRun = BindingContext == null;
                viewModel = new LiMainViewModel
                {
                    Navigation = Navigation
                };
                BindingContext = viewModel;
            }
            // Restoring auth is tried once; if the user is still not authorized, nothing is loaded
            // and no notification refresh is sent.
            if (!AccountManager.IsAuthorized)
                await AppShell.RestoreAuth();
            if (AccountManager.IsAuthorized)
            {
                // A pending realty refresh flag from the shell also forces a full reload, and it
                // is cleared before loading so a later appearance does not repeat it.
                if ((Shell.Current as AppShell).RealtyRefreshRequired | isFirstRun)
                {
                    (Shell.Current as AppShell).RealtyRefreshRequired = false;
                    await ReloadData(true);
                }
                else await ReloadData();

                // Sent after every authorized appearance so notification listeners refresh even
                // when data came from cache.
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
            await Shell.Current.Navigation.PushAsync(new RealtyAddPage());
        }

        async void Button_Clicked_1(System.Object sender, System.EventArgs e)
        {

            // The reload button always forces a full reload.
            await ReloadData(true);
        }
    }
}
