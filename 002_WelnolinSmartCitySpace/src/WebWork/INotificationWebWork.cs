/*
 * Notification calls: offset and limit paging over all notifications and over urgent ones, plus an
 * unread count. Registering a view, deleting a notification and marking all as read each return
 * WebWorkResult.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface INotificationWebWork
    {
        Task<List<Notification>> GetNotificationsAsync(int offset, int limit);
        Task<WebWorkResult> RegisterNotificationViewAsync(Notification selectedNotification);
        Task<WebWorkResult> DeleteNotificationAsync(Notification selectedNotification);
        Task<List<Notification>> GetUrgentNotifications(int offset, int limit);

        Task<int> getUnreadNotificationsNumber();

        Task<WebWorkResult> MarkAllAsRead();
    }
}
