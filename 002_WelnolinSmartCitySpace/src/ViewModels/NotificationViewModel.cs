/*
 * Backs the page for a single notification. One command records on the server that the
 * notification was viewed and then marks it read, and the other opens the action attached to it.
 * SelectedNotification must be set before either command runs. Both paths set IsBusy, and the
 * action command's can-execute check reads it.
 */
using System;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class NotificationViewModel : BaseViewModel
    {
        public Notification SelectedNotification { get; set; }
        public INotificationWebWork DataStore => DependencyService.Get<INotificationWebWork>();
        public Command RegisterViewAnalytics { get; set; }

        public Command ActionCommand { get; set; }

        public NotificationViewModel() 
        {
            RegisterViewAnalytics = new Command(async () => { await ExecuteRegisterViewAnalyticsCommand(); });

            // Can execute only while not busy; a notification whose metadata is not valid makes
            // the command do nothing.
            ActionCommand = new Command(async () =>
            {
                if (SelectedNotification.IsValidMetadata)
                {
                    try
                    {
                        IsBusy = true;
                        // GoToAction is not awaited, so IsBusy is set only while that call itself
                        // runs.
                        NotificationHelper.GoToAction(SelectedNotification);
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                }
            }, () => { return !IsBusy; });

            IsBusy = false;
        }

        async Task ExecuteRegisterViewAnalyticsCommand()
        {
            // Shares IsBusy with ActionCommand, so a registration started while another action is
            // running is skipped.
            if (IsBusy) { return; }
            IsBusy = true;
            try
            {
                await DataStore.RegisterNotificationViewAsync(SelectedNotification);
                // Reached only when the registration call did not throw, so a failed request
                // leaves IsRead unchanged.
                SelectedNotification.IsRead = true;
            }
            catch (Exception exception) { App.RegisterException(exception); }
            finally { IsBusy = false; }
        }
    }
}
