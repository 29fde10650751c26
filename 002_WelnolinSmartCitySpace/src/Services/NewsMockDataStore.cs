/*
 * Fills a mock news store with three sample items as soon as it is constructed, adding them to the
 * items collection it inherits from BaseMockDataStore.
 */
using System;
using Welnolin.SmartCitySpace.Models;

namespace Welnolin.SmartCitySpace.Services
{
    public class NewsMockDataStore : BaseMockDataStore<Models.NewsItem>
    {
        /// <summary>
        /// Each entry gets a fresh Guid string as its Id, so the identifiers differ between
        /// instances and runs. Only Title differs among the three entries.
        /// </summary>
        public NewsMockDataStore()
        {
            items.Add(new Models.NewsItem { Id = Guid.NewGuid().ToString(), Text = "First item", Description = "This is an item description.", AlbumImageUrl = "https://5.imimg.com/data5/RT/OY/MY-2500257/metallic-photo-album-cover-500x500.png", Artist = "Metallica", Title = "Nothing Else Matters" });
            items.Add(new Models.NewsItem { Id = Guid.NewGuid().ToString(), Text = "First item", Description = "This is an item description.", AlbumImageUrl = "https://5.imimg.com/data5/RT/OY/MY-2500257/metallic-photo-album-cover-500x500.png", Artist = "Metallica", Title = "Unforgiven" });
            items.Add(new Models.NewsItem { Id = Guid.NewGuid().ToString(), Text = "First item", Description = "This is an item description.", AlbumImageUrl = "https://5.imimg.com/data5/RT/OY/MY-2500257/metallic-photo-album-cover-500x500.png", Artist = "Metallica", Title = "Fade to Black" });
        }
    }
}
