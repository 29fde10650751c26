/*
 * User calls: read the current user's info, or the info for a given IAuthenticator, save it, and
 * send an email confirmation. Notification settings are read as a list and saved either singly or
 * as a list. Every save or send call returns WebWorkResult.
 */
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Auth.v1;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface IUserWebWorks
    {
     
        Task<UserInfo> GetCurrentUserInfo();
        Task<UserInfo> GetUserInfoByAuth(IAuthenticator auth);
        Task<WebWorkResult> SaveUserInfo(UserInfo userInfo);
        Task<WebWorkResult> SendEmailConfirmation(UserInfo userInfo);

        Task<List< NotificationSetting >> GetUserNotificationSettings();
        Task<WebWorkResult> SaveUserNotificationSetting(NotificationSetting notificationSetting);
        Task<WebWorkResult> SaveUserNotificationSettings(List< NotificationSetting > notificationSettings);
    }
}
