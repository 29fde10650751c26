/*
 * Persists media lists per data type in Application.Current.Properties through a lazily created
 * singleton. Each type is stored under MEDIA_CACHE_ plus its name as serialized MediaCacheData.
 * That object wraps the media list's JSON and the highest IncrementId saved. GetByDataType reads
 * an entry back, Save overwrites it, Clear removes all entries, and MediaCacheData.AsList turns
 * the inner JSON back into media objects.
 */
using Welnolin.SmartCitySpace.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Services
{
    public class MediaCache : IMediaCache
    {
        public const string MEDIA_UPDATES = "MEDIA_UPDATES";
        private static MediaCache _instance;
        
        private MediaCache()
        {
        }

        /// <summary>
        /// The instance is created on first access, and that same instance is returned afterwards.
        /// </summary>
        public static MediaCache Instance {
            get {
                if(_instance == null)
                {
                    _instance = new MediaCache();
                }
                return _instance;
            }
        }

        /// <summary>
        /// A missing key, a non-string or empty value, or JSON that deserializes to null all yield
        /// a placeholder with empty JsonData and LastIncrementId -1. Unless deserialization throws,
        /// callers get a non-null result.
        /// </summary>
        public MediaCacheData GetByDataType(string dataType)
        {
            MediaCacheData mediaCache = null;

            if (Application.Current.Properties.ContainsKey("MEDIA_CACHE_" + dataType))
            {
                var json = Application.Current.Properties["MEDIA_CACHE_" + dataType] as string;

                if (!string.IsNullOrEmpty(json))
                {
                    mediaCache = JsonConvert.DeserializeObject<MediaCacheData>(json);
                }

            }
            if (mediaCache == null)
            {
                mediaCache = new MediaCacheData();
                mediaCache.DataType = dataType;
                mediaCache.JsonData = string.Empty;
                mediaCache.LastIncrementId = -1;
            }

            return mediaCache;
        }

        /// <summary>
        /// This method is async void, so callers cannot await the save. The largest IncrementId in
        /// medias becomes LastIncrementId, and the previous entry for dataType is replaced.
        /// </summary>
        public async void Save(string dataType, List<Media> medias)
        {
            var maxIncrementId = medias.Select(x => x.IncrementId).MaxOrDefault(0);

            var data = new MediaCacheData();
            data.LastIncrementId = maxIncrementId;
            data.JsonData = JsonConvert.SerializeObject(medias);
            data.DataType = dataType;

            Application.Current.Properties["MEDIA_CACHE_" + data.DataType] = JsonConvert.SerializeObject(data);
            await Application.Current.SavePropertiesAsync();
        }

        public async void Clear()
        {
            // ToList copies the matching keys first, so removing entries does not alter the
            // collection being enumerated. The properties are saved after each removal.
            var filteredItems = Application.Current.Properties.Keys.Where(key => key.StartsWith("MEDIA_CACHE")).ToList();
            foreach (var key in filteredItems)
            {
                Application.Current.Properties.Remove(key);
                await Application.Current.SavePropertiesAsync();
            }
        }
    }

    public class MediaCacheData
    {
        public string DataType { get; set; }
        public string JsonData { get; set; }
        public long LastIncrementId { get; set; }

        /// <summary>
        /// A null deserialization result becomes an empty list. A thrown exception is passed to
        /// App.RegisterException, and an empty list is returned.
        /// </summary>
        public List<Media> AsList()
        {
            List<Media> list = new List<Media>();
            try
            {
                list = JsonConvert.DeserializeObject<List<Media>>(this.JsonData) ?? new List<Media>();
            } catch(Exception ex)
            {
                App.RegisterException(ex);
            }
            
            return list;
        }
    }

    public class MediaCacheArgs
    {
        public bool HasNewRecords { get; set; }
        public string DataType { get; set; }
    }
}
