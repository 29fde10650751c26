/*
 * Loads one page of video or newspaper media, chosen by DataType, and records what it found in
 * MediaCache. GetListData compares the newest IncrementId with the cached one and broadcasts
 * MEDIA_UPDATES when newer records have arrived. Only a load of the first page replaces the cache.
 * OpenDetailsCommand opens an item's Url outside the app.
 */
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class MediaViewModel : RefreshableViewModel<Media>
    {
        public IMediaWebWork DataStore => DependencyService.Get<IMediaWebWork>();
        public Command LoadCommand { get; set; }
        public Command OpenDetailsCommand { get; set; }
        public string DataType { get; set; }
        public MediaViewModel()
        {
            Title = Text.Get(TT.PAGE_TITLE_NOTIFICATION, Lan.CURRENT);

            LoadCommand = new Command(async () => await ExecuteLoadAsync(0, Limit, true));

            OpenDetailsCommand = new Command(async (object selected) =>
            {
                if (selected == null || !(selected is Media))
                {
                    return;
                }
                var media = (Media)selected;
                // Items without a URL are ignored, and launch failures are registered rather than
                // thrown.
                if (string.IsNullOrWhiteSpace(media.Url))
                {
                    return;
                }

                try
                {
                    await Launcher.OpenAsync(media.Url);
                }
                catch (Exception e)
                {
                    App.RegisterException(e);
                }
            });

            IsBusy = false;
        }

        protected override async Task<List<Media>> GetListData(int offset, int limit)
        {
            var lastCache = MediaCache.Instance.GetByDataType(DataType);
            var list = new List<Media>();

            // Any DataType other than these two keys leaves the list empty, and 0L is then used as
            // the maximum.
            if (DataType == "YOUTUBE")
            {
                list = await DataStore.GetVideosAsync(ApplicationHostSettings.OrganizationNameAlias, offset, limit);
            }
            else if (DataType == "NEWSPAPER")
            {
                list = await DataStore.GetNewspapersAsync(ApplicationHostSettings.OrganizationNameAlias, offset, limit);
            }

            var maxIncrementId = list.Select(x => x.IncrementId).MaxOrDefault(0L);
            // Example: a cached LastIncrementId of 40 with a list maximum of 42 sends
            // HasNewRecords true, while a maximum of 40 sends nothing. With no cache entry, the
            // message is sent even for an empty list.
            if (lastCache == null || lastCache.LastIncrementId < maxIncrementId)
            {
                MessagingCenter.Send(MediaCache.Instance, MediaCache.MEDIA_UPDATES, new MediaCacheArgs { HasNewRecords = true, DataType = DataType });
            }

            // Only the first page overwrites the cache, so loading later pages does not replace
            // the cached first page.
            if (offset == 0)
            {
                MediaCache.Instance.Save(DataType, list);
            }

            return list;
        }
    }
}
