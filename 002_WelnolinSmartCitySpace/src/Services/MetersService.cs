using System.Collections.Generic;
using Welnolin.SmartCitySpace.Models;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.WebWork;

namespace Welnolin.SmartCitySpace.Services
{
    /// <summary>
    /// Сервис, производящий операции над приборами учета
    /// </summary>
    public class MetersService : IMetersService
    {
        /// <summary>
        /// Сбрасывает кэш операций с приборами учета у заданной недвижимости
        /// </summary>
        /// <param name="realtyId">Идентификатор недвижимости или null, если требуется сбросить весь кэш</param>
        public void DropCache(string realtyId = null)
        {
            //если не опреден идентификатор объекта - сбрасываем полностью
            if (realtyId == null)
            {
                // A null realtyId wipes meters of every property; a missing key is simply ignored.
                MetersByRealty.Clear();
                return;
            }

            //сбрасываем кэш для указанного объекта
            if (MetersByRealty.ContainsKey(realtyId))
                MetersByRealty.Remove(realtyId);
        }

        /// <summary>
        /// Загружает приборы учета, привязанные к объекту недвижимости
        /// </summary>
        /// <param name="realtyId">Идентификатор объекта</param>
        /// <param name="forceRefresh">Если true - обновить данные из бэкенда, false - извлечь из кэша</param>
        /// <returns>Найденные приборы учета</returns>
        public async Task<List<MeterInfo>> GetMetersByRealty(string realtyId, bool forceRefresh = false)
        {
            //если не требуется обновление из бэкенда, и в кэше найдены данные об этом объекте - возвращаем данные из кэша
            if (!forceRefresh && realtyId != null && MetersByRealty.TryGetValue(realtyId, out var cachedMeters))
                return cachedMeters;

            //если обновление требуется, или данных об объекте нет в кэше, загружаем их
            var meters = await MetersWebWork.GetMetersByRealty(realtyId, false);

            //помещем найденные приборы в кэш
            if (realtyId != null)
                MetersByRealty[realtyId] = meters;

            // Callers get the same list instance that sits in the cache, so changing it changes
            // what later cached calls return.
            return meters;
        }

        //кэш приборов, привязанных к объекту недвижимости
        private readonly Dictionary<string, List<MeterInfo>> MetersByRealty = new Dictionary<string, List<MeterInfo>>();
    }

    /// <summary>
    /// Cервис, производящий операции над приборами учета
    /// (устарел, перейти на "MetersService")
    /// </summary>
    [System.Obsolete]
    public class MetersManager
    {
        //сервис, исполняющий операции над приборами учета
        private readonly IMetersService service = new MetersService();

        /// <summary>
        /// Загружает приборы учета, привязанные к объекту недвижимости
        /// </summary>
        /// <param name="realtyId">Идентификатор объекта</param>
        /// <param name="forceRefresh">Если true - обновить данные из бэкенда, false - извлечь из кэша</param>
        /// <returns>Найденные приборы учета</returns>
        public async Task<List<MeterInfo>> GetMetersByRealty(string realtyId, bool forceRefresh = false)
        {
            // This manager creates its own MetersService, so its cache is separate from any other
            // MetersService instance.
            return await service.GetMetersByRealty(realtyId, forceRefresh);
        }

        /// <summary>
        /// Загружает все приборы учета, привязанные к объектам, привязанным к пользователю
        /// </summary>
        /// <param name="realtyManager">Менеджер объектов</param>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <param name="forceRefresh">Если true - обновить данные из бэкенда, false - извлечь из кэша</param>
        /// <returns>Найденные приборы учета или null, если не задан менеджер объектов</returns>
        public async Task<List<MeterInfo>> GetAllMetersByUser(RealtyManager realtyManager, string userId, bool forceRefresh = false)
        {
            // Returns null, not an empty list, when no realty manager is given; callers must check
            // for it.
            if (realtyManager == null)
                return null;

            // forceRefresh is passed down to both the realty load and every per-property meter
            // load, so one refresh reloads everything.
            var allRealties = await realtyManager.GetRealtiesByUser(userId, forceRefresh);
            var allMeters = new List<MeterInfo>();

            // Properties are loaded one after another; with N properties and an empty cache this
            // makes N sequential backend calls.
            foreach (var realty in allRealties)
                foreach (var meter in await GetMetersByRealty(realty.Id, forceRefresh))
                    allMeters.Add(meter);

            // Meters keep the order of properties and, within each, the order returned for that
            // property.
            return allMeters;
        }

        /// <summary>
        /// Сбрасывает кэш операций с приборами учета у заданной недвижимости
        /// </summary>
        /// <param name="realtyId">Идентификатор недвижимости или null, если требуется сбросить весь кэш</param>
        public void DropCache(string realtyId = null)
        {
            service.DropCache(realtyId);
        }
    }
}
