using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Models;
using Xamarin.Forms;
using Welnolin.SmartCitySpace.WebWork;

namespace Welnolin.SmartCitySpace.Services
{
    /// <summary>
    /// Сервис, производящий операции над объектами недвижимости
    /// </summary>
    public class RealtyService : IRealtyService
    {
        /// <summary>
        /// Поиск недвижимостей, привязанных к пользователю
        /// </summary>
        /// <param name="userId">Id пользователя</param>
        /// <param name="forceRefresh">Если true - обновить данные из бэкенда, false - извлечь из кэша</param>
        /// <returns>Найденные недвижимости</returns>
        public async Task<List<Realty>> GetRealtiesByUser(string userId, bool forceRefresh = false)
        {
            //если не требуется обновление из бэкенда, и в кэше найдены данные об этом пользователе - возвращаем данные из кэша
            if (!forceRefresh && userId != null && RealtiesByUsers.TryGetValue(userId, out var cachedRealties))
                return cachedRealties;

            //если обновление требуется, или данных о пользователе нет в кэше, загружаем их
            var realties = await RealtyWebWork.GetRealties();

            //помещем найденные недвижимости в кэш
            if (userId != null)
                RealtiesByUsers[userId] = realties;

            // A null userId is never cached, so every call with null goes to the backend even when
            // forceRefresh is false.
            return realties;
        }

        /// <summary>
        /// Сбрасывает кэш объектов недвижимости, привязанных к пользователю
        /// </summary>
        /// <param name="userId">Идентификатор пользователя или null, если требуется сбросить весь кэш</param>
        public void DropCache(string userId = null)
        {
            //если не опреден идентификатор пользователя - сбрасываем полностью
            if (userId == null)
            { 
                // A null userId clears every user's cached list, not only the entries added with a
                // null key.
                RealtiesByUsers.Clear();
                return;
            }

            //сбрасываем кэш для указанного пользователя
            if (RealtiesByUsers.ContainsKey(userId))
                RealtiesByUsers.Remove(userId);
        }

        //кэш объектов, привязанных к пользователям
        private readonly Dictionary<string, List<Realty>> RealtiesByUsers = new Dictionary<string, List<Realty>>();
    }

    /// <summary>
    /// Класс, производящий операции над объектами недвижимости
    /// (устарел, перейти на "RealtyService")
    /// </summary>
    [Obsolete]
    public class RealtyManager
    {
        //сервис, исполняющий операции над объектами недвижимости
        private readonly IRealtyService service = DependencyService.Get<IRealtyService>();

        /// <summary>
        /// Поиск недвижимостей, привязанных к пользователю
        /// </summary>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <param name="forceRefresh">Если true - обновить данные из бэкенда, false - извлечь из кэша</param>
        /// <returns>Найденные недвижимости</returns>
        public async Task<List<Realty>> GetRealtiesByUser(string userId, bool forceRefresh = false)
        {
            // Delegates to the service resolved through DependencyService, so the cache is
            // whatever that registered instance holds.
            return await service.GetRealtiesByUser(userId, forceRefresh);
        }

        /// <summary>
        /// Сбрасывает кэш объектов недвижимости, привязанных к пользователю
        /// </summary>
        /// <param name="userId">Идентификатор пользователя или null, если требуется сбросить весь кэш</param>
        public void DropCache(string userId = null)
        {
            // A null userId clears the cache of every user in the resolved service.
            service.DropCache(userId);
        }
    }
}
