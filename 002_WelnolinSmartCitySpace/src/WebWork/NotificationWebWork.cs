using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Settings;

using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Welnolin.SmartCitySpace.WebWork.Raw;

namespace Welnolin.SmartCitySpace.WebWork
{
  public class NotificationWebWork : WebWorkBase, INotificationWebWork
  {
    /// <summary>
    /// Returns one page of notifications. If the store has a newer build, a synthetic update
    /// reminder is put at index 0 of the first page.
    /// </summary>
    public async Task<List<Models.Notification>> GetNotificationsAsync( int offset, int limit )
    {
      //проверка наличия новой версии приложения
      var isLatest = true;
      // Any failure here is logged and leaves isLatest true, so no reminder is shown.
      try
      {
        var version = await DependencyService.Get<IStatusWebWork>().GetAppVersionDataAsync();
        if (version != null)
        {
          if (Device.RuntimePlatform == Device.iOS)
          {
            var iosUserVersion = getLastVersionPart(AppInfo.VersionString);
            var iosLatestVersion = getLastVersionPart(version.iosVersion);
            // Both sides must parse to a positive number, otherwise no comparison is made and the
            // app counts as up to date.
            if (iosUserVersion > 0 && iosLatestVersion > 0)
            {
              // Only the last dotted part is compared. For example, a user on "2.0.15" with
              // "1.9.20" published gets 15 < 20, so the reminder is shown.
              isLatest = iosUserVersion >= iosLatestVersion;
            }
          }
          else if (Device.RuntimePlatform == Device.Android)
          {
            var androidUserVersion = getLastVersionPart(AppInfo.VersionString);
            var androidLatestVersion = getLastVersionPart(version.androidVersion);
            if (androidUserVersion > 0 && androidLatestVersion > 0)
            {
              isLatest = androidUserVersion >= androidLatestVersion;
            }
          }
        }
      }
      catch (Exception e)
      {
        //контроль версий не сработает - лишь бы всплывающее уведомление не показалось
        App.RegisterException(e);
      }
      // The reminder stands first on the first page only; the list counts it in the offset of the
      // next pages, so those are asked one place earlier.
      var data = await ExecuteRequestAsync( 
        () => CreateGetRequest( "/rest/getNotifications", new Dictionary<string, string>
        {
          { "offset", (isLatest || offset == 0 ? offset : offset - 1).ToString() },
          { "limit", limit.ToString() }
        } ),
        ( content ) =>
        {
          PagedListWrapper<NotificationDto> raw = JsonConvert.DeserializeObject<PagedListWrapper<NotificationDto>>( content, Default );
          var result = new List<Models.Notification>();

          raw.List.ForEach( raw => result.Add( ConvertFromRaw( raw ) ) );

          return result;
        }, 
        withAuthentication: true );

      if (!isLatest && offset == 0)
      {
        // IsUrgent is true, so GetUrgentNotifications also returns this reminder. It has no Id,
        // and its action is carried in Metadata.
        data.Insert(0, new Models.Notification
        {
          IsUrgent = true,
          DateTime = System.DateTime.Now,
          Header = "Доступно обновление приложения",
          Text = "Загрузите свежую версию из магазина приложений чтобы получить самые новые возможности и улучшения",
          HtmlText = "Загрузите свежую версию из магазина приложений чтобы получить самые новые возможности и улучшения",
          UnicodeIcon = "f10b",
          Color = "13bf94",
          Metadata = new NotificationMetadata { Action = "GO_APP_STORE", Data = new Dictionary<string, string>() }
        });
      }

      return data;
    }

    /// <summary>
    /// Returns the number after the last dot, or the whole string if it has no dot: "1.4.37" gives
    /// 37. Null or empty gives -1, and non-numeric text gives 0 because TryParse writes 0 on
    /// failure. Callers reject both by requiring a value above zero.
    /// </summary>
    private int getLastVersionPart(string versionString)
    {
      if (string.IsNullOrEmpty(versionString))
      {
        return -1;
      }
      //извлекаем номер сборки, если в строке версии есть точки
      var versionParts = versionString.Split('.');
      var buildPart = versionParts.LastOrDefault();
      int result = -1;
      int.TryParse(buildPart, out result);
      return result;
    }

    public async Task<int> getUnreadNotificationsNumber()
    {
      return await ExecuteRequestAsync(
        () => CreateGetRequest("/rest/getUnreadNotificationsNumber"),
        (content) =>
        {
          // The endpoint returns a bare JSON integer, not a wrapper object.
          var number = JsonConvert.DeserializeObject<int>(content, Default);

          return number;
        },
        withAuthentication: true);

    }

    /// <summary>
    /// Filters the fetched page, so at most limit items are checked. Urgent items on later pages
    /// are not returned.
    /// </summary>
    public async Task<List<Models.Notification>> GetUrgentNotifications( int offset, int limit )
    {
      var allNotifications = await GetNotificationsAsync( offset, limit );
      return await Task.Run( () =>
      {
        return allNotifications.Where( x => x.IsUrgent ).ToList();
      } );

    }

    /// <summary>
    /// Отметить уведомление как просмотренное - отправить на сервер
    /// При ошибке отправки данных давать максимально понятные сообщения
    /// </summary>
    /// <returns>Статус выполнения</returns>
    public async Task<WebWorkResult> RegisterNotificationViewAsync( Models.Notification notification )
    {
      //если нет идентификатора - вернулся статус "не авторизован"
      if ( !AccountManager.IsAuthorized )
      {
        // Returns without any network call when the user is not signed in.
        return WebWorkResult.NotAuthorized;
      }

      HttpRequestMessage message = new HttpRequestMessage
      {
        Method = HttpMethod.Post,
        RequestUri = new Uri( $"{ApplicationHostSettings.REST_webaddress}/rest/postNotificationRead?notificationId=" + notification.Id )
      };
      AccountManager.Authenticator.Authenticate( message.Headers );

      using ( var client = new HttpClient() )
      {
        var response = await client.SendAsync( message );
        var result = JsonConvert.DeserializeObject<WebWorkResult>( await response.Content.ReadAsStringAsync(), Default ) ?? new WebWorkResult();
        // The body is parsed first, then Status is always overwritten with the HTTP status code,
        // whatever the body said.
        result.Status = (int)response.StatusCode;
        return result;
      }
    }

    /// <summary>
    /// Удаление уведомления - 
    /// При ошибке отправки данных давать максимально понятные сообщения
    /// </summary>
    /// <returns>Статус выполнения</returns>
    public async Task<WebWorkResult> DeleteNotificationAsync( Models.Notification notification )
    {
      //если нет идентификатора - вернулся статус "не авторизован"
      if ( !AccountManager.IsAuthorized )
      {
        return WebWorkResult.NotAuthorized;
      }

      HttpRequestMessage message = new HttpRequestMessage
      {
        Method = HttpMethod.Post,
        RequestUri = new Uri( $"{ApplicationHostSettings.REST_webaddress}/rest/postNotificationClose?notificationId=" + notification.Id )
      };
      AccountManager.Authenticator.Authenticate( message.Headers );

      using ( var client = new HttpClient() )
      {
        var response = await client.SendAsync( message );
        var result = JsonConvert.DeserializeObject<WebWorkResult>( await response.Content.ReadAsStringAsync(), Default ) ?? new WebWorkResult();
        result.Status = (int)response.StatusCode;
        return result;
      }
    }



    /// <summary>
    /// A missing StartDate becomes DateTime's default value. The Id is the server number converted
    /// to a string.
    /// </summary>
    private Models.Notification ConvertFromRaw( NotificationDto data )
    {
      var r = new Models.Notification
      {
        Id = data.Id.ToString(),
        Header = data.Title,
        Text = data.Text,
        IsRead = data.IsViewed,
        Color = data.IconColor,
        UnicodeIcon = data.Icon,
        DateTime = data.StartDate.GetValueOrDefault(),
        IsUrgent = data.IsImportant,
        HtmlText = data.HtmlText,
        Metadata = data.MetaData == null ? null : JsonConvert.DeserializeObject<NotificationMetadata>( data.MetaData, Default )
      };

      return r;
    }

    /// <summary>
    /// Отметить все уведомления как прочитанные
    /// </summary>
    /// <returns>Задача, результат - результат выполнения</returns>
    public async Task<WebWorkResult> MarkAllAsRead()
    {
      //если нет идентификатора - вернулся статус "не авторизован"
      if( !AccountManager.IsAuthorized )
      {
        return WebWorkResult.NotAuthorized;
      }

      HttpRequestMessage message = new HttpRequestMessage
      {
        Method = HttpMethod.Post,
        RequestUri = new Uri( $"{ApplicationHostSettings.REST_webaddress}/rest/markAllAsRead" )
      };
      AccountManager.Authenticator.Authenticate( message.Headers );

      using( var client = new HttpClient() )
      {
        var response = await client.SendAsync( message );
        var result = JsonConvert.DeserializeObject<WebWorkResult>( await response.Content.ReadAsStringAsync(), Default ) ?? new WebWorkResult();
        result.Status = (int)response.StatusCode;
        return result;
      }
    }
  }
}
