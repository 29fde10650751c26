/*
 * Pages notifications from the server through the RefreshableViewModel base, which asks
 * GetListData for each slice by offset and limit. The commands reload from the start, delete one
 * item, mark everything read, and open the action of a notification. After a delete or mark-all,
 * NOTIFICATION_REFRESH is sent through MessagingCenter so other subscribers can update.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class NotificationsViewModel : RefreshableViewModel<Notification>
    {
        public INotificationWebWork DataStore => DependencyService.Get<INotificationWebWork>();

        public Command LoadNotificationsCommand { get; set; }
        public Command MarkAllAsReadCommand { get; set; }
        public Command ActionCommand { get; set; }

        public NotificationsViewModel()
        {
            Title = Text.Get(TT.PAGE_TITLE_NOTIFICATION);

            // Reloads from offset 0 with the base class's Limit.
            LoadNotificationsCommand = new Command(async () => await ExecuteLoadAsync(0, Limit, true));

            DeleteCommand = new Command(async x =>
            {
                if (x != null && x is Notification)
                {
                    // Removed from the list before the server call, so the row disappears at once
                    // whatever the delete call then does.
                    Items.Remove((Notification)x);
                    await DataStore.DeleteNotificationAsync((Notification)x);
                    // Sent only after the delete call has completed.
                    MessagingCenter.Send(Shell.Current, MessageIds.NOTIFICATION_REFRESH);
                }
            });

            MarkAllAsReadCommand = new Command(async () =>
            {
                // Server first, then the refresh message, then a full reload from offset 0 so the
                // read flags shown come from the server.
                await DataStore.MarkAllAsRead();
                MessagingCenter.Send(Shell.Current, MessageIds.NOTIFICATION_REFRESH);
                await ExecuteLoadAsync(0, Limit, true);
            });

            ActionCommand = new Command(async x =>
            {
                if (x != null && x is Notification)
                {
                    var item = x as Notification;
                    // Notifications without valid metadata are ignored.
                    if (item.IsValidMetadata)
                    {
                        try
                        {
                            IsBusy = true;
                            // GoToAction is not awaited, so IsBusy is set only while that call
                            // itself runs.
                            NotificationHelper.GoToAction(item);
                        }
                        finally
                        {
                            IsBusy = false;
                        }
                    }
                }
            });

            IsBusy = false;
        }

        protected override async Task<List<Notification>> GetListData(int offset, int limit)
        {
            // The paging hook the base class calls; offset and limit pass straight to the service.
            return await DataStore.GetNotificationsAsync(offset, limit);
        }

        public Command DeleteCommand { get; set; }
    }
}
