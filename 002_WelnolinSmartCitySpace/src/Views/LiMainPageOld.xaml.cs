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
using Welnolin.SmartCitySpace.Views.Abstract;
using Xamarin.Essentials;
using Welnolin.SmartCitySpace.Views.Authenticator;
using Plugin.Fingerprint;
using Welnolin.SmartCitySpace.Tools;
using Xamarin.CommunityToolkit.Extensions;
using Com.OneSignal.Abstractions;
using Xamarin.Auth;
using Welnolin.SmartCitySpace.Views.NewsView;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiMainPageOld : ContentPage, IRefreshableView
    {
        LiMainViewModel viewModel;
        public LiMainPageOld()
        {
            InitializeComponent();

            Focused += LiMainPage_Focused;

            // An "Auth" message from a non-null sender triggers a notification refresh and then a
            // forced reload of all page data.
            MessagingCenter.Subscribe<IAuthenticator>(this, "Auth", async (sender) =>
            {
                if (sender != null)
                {
                    MessagingCenter.Send(Shell.Current, "NOTIFICATION_REFRESH");
                    await ReloadData(true);
                }
            });

            // A change in realties forces a full reload.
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
               // Focus only checks sign-in; any exception from the check is swallowed so a failure
               // cannot escape this async void handler.
               await ((AppShell)Shell.Current).AuthCheck();
            }
            catch { }
        }

        private void PropertyCarusel_PositionSelected(object sender, PositionSelectedEventArgs e)
        {
        }

        public async Task ReloadData(bool forceRefresh = false)
        {
            // Data loads only when nothing is bound yet or a refresh is forced, so plain
            // appearances and Refresh reuse the current view model.
            if (BindingContext == null || forceRefresh)
            {
                // A forced reload replaces the whole view model rather than reloading into it, so
                // bindings see fresh state.
                BindingContext = viewModel = new LiMainViewModel() { Navigation = Navigation };

                if (viewModel == null)
                {
                    return;
                }

                // Only realties take forceRefresh; news and urgent notices always load with false.
                await viewModel?.LoadRealties(forceRefresh);
                await viewModel?.LoadNews(false);
                await viewModel?.LoadUrgentNotification(false);

                // The menu list is assigned directly, after all three loads finish.
                MenuItemsCollectionView.ItemsSource = viewModel.MenuItems;
            }
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // The notification refresh is sent after loading, whether or not anything was
            // reloaded.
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
    }
}
