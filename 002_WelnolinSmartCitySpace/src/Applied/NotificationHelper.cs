/*
 * Turns a tapped notification into navigation: GoToAction checks the notification's actions in a
 * fixed order and acts only on the first that matches. Most branches read an ID from the
 * notification's metadata and append it to a Shell route query string. The meter branches push new
 * pages onto the navigation stack. The link and store branches open an external URI. A
 * notification that matches none of the checks does nothing. Launcher failures are passed to
 * App.RegisterException instead of being thrown to the caller.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.Views;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Applied
{
    public static class NotificationHelper
    {
        public async static void GoToAction(Notification SelectedNotification)
        {
            string value = "";
            // A branch runs only when its TryGetMetadata or HasAction call returns true, so the
            // branch order decides which action wins if several are present. For example, an
            // APPEAL_ID of 42 leads to the route appealview?id=42.
            if (SelectedNotification.TryGetMetadata("GO_APPEAL", "APPEAL_ID", out value))
                await Shell.Current.GoToAsync("//app/realty/appealview?id=" + value);
            else if (SelectedNotification.HasAction("GO_SEND_METERS"))
                await Shell.Current.Navigation.PushAsync(new TransferMeters { BindingContext = new TransferMetersViewModel() });
            else if (SelectedNotification.TryGetMetadata("GO_METER", "REALTY_ID", out value))
            {
                // The named realty is selected in the shared selection when it is one of the user's.
                var shared = ((AppShell)Shell.Current).PropertyObjectsViewModel;
                // IDs are compared as strings. An unknown ID leaves the current selection
                // unchanged, and the meters page is still opened.
                var realty = shared.Realties.FirstOrDefault(x => x.Id == value);
                if (realty != null)
                    shared.SelectedRealty = realty;
                await Shell.Current.Navigation.PushAsync(new MetersPage { BindingContext = new MetersViewModel() });
            }
            else if (SelectedNotification.TryGetMetadata("GO_ACCOUNT", "ACCOUNT_ID", out value))
                await Shell.Current.GoToAsync("//app/realty/accountview?id=" + value);
            else if (SelectedNotification.TryGetMetadata("GO_PROBLEM_REQUEST", "PROBLEM_REQUEST_ID", out value))
                await Shell.Current.GoToAsync("//app/realty/problemrequestview?id=" + value);
            else if (SelectedNotification.TryGetMetadata("GO_POLL", "POLL_ID", out value))
                await Shell.Current.GoToAsync("//app/common/pollview?id=" + value);
            else if (SelectedNotification.TryGetMetadata("GO_EXTERNAL_LINK", "EXTERNAL_LINK", out value))
            {
                // A malformed or unopenable link is reported and swallowed, so the method still
                // finishes without an exception.
                try
                {
                    await Launcher.OpenAsync(value);
                }
                catch (Exception ex)
                {
                    App.RegisterException(ex);
                }
            }
            else if (SelectedNotification.HasAction("GO_APP_STORE"))
            {
                AppSettings appSettings = DependencyService.Get<IAppSettings>(DependencyFetchTarget.GlobalInstance).GetAppSettings();
                string uriString = appSettings.GooglePlayUrl;
                // Any platform other than Android or iOS keeps the Google Play URL set above.
                if (Device.RuntimePlatform == "Android")
                    uriString = appSettings.GooglePlayUrl;
                else if (Device.RuntimePlatform == "iOS")
                    uriString = appSettings.AppStoreShareUrl;
                try
                {
                    await Launcher.OpenAsync(uriString);
                }
                catch (Exception ex)
                {
                    App.RegisterException(ex);
                }
            }
        }
    }
}
