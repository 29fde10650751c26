/*
 * Supplies hard-coded media items through IMediaWebWork instead of calling a server.
 * GetNewspapersAsync generates 100 newspaper entries timed back from the current clock and returns
 * the requested page. GetNewspapersAsync1 and GetVideosAsync return fixed lists. All three ignore
 * organizationAlias. Every call creates new Guid ids, so the same item gets a different Id each
 * time it is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;

namespace Welnolin.SmartCitySpace.WebWork
{
    public class MockMediaWebWork : IMediaWebWork
    {
        /// <summary>
        /// The whole list is regenerated on each call. Ids therefore change between pages, while
        /// IncrementId and the titles stay tied to the clock.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Media>> GetNewspapersAsync(string organizationAlias, int offset, int limit)
        {
            var result = new List<Media>();
            var now = DateTime.Now;
            // Rounds down to an even minute and drops seconds: at 10:37:45 startTime is 10:36:00,
            // and at 10:38:10 it is 10:38:00. An odd minute is at least 1, so subtracting 1 never
            // goes negative.
            var startTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, (now.Minute % 2 == 0 ? now.Minute : now.Minute - 1), 0);
            for (int i = 1; i <= 100; i++)
            {
                // Item i falls 2·(i−1) minutes before startTime, so the first uses startTime and
                // the hundredth is 198 minutes earlier. IncrementId takes those ticks, giving
                // strictly decreasing ids down the list.
                var addTime = startTime.AddMinutes(-((i - 1) * 2));
                // DateTime is set separately, i days back from now, so it does not match the time
                // shown in the title and teaser.
                var mediaContent = new Media
                {
                    DateTime = DateTime.Now.AddDays(-i),
                    Id = Guid.NewGuid().ToString(),
                    IncrementId = addTime.Ticks,
                    IsRead = false,
                    PreviewImageUrl = "https://housing-news.example/upload/resize_cache/iblock/de8/178_240_1/Issue1113-_pdf.io_-_pdf.io_-_1_.jpg",
                    Teaser = "В этом номере: газета № " + addTime.ToString(),
                    Title = "Медиа элемент: " + addTime.ToString(),
                    Type = "NEWSPAPER",
                    Url = "https://housing-news.example/upload/iblock/f1b/Issue1113.pdf"
                };
                result.Add(mediaContent);
            }
            // Pages over the full generated list: offset 20 with limit 10 returns items 21 to 30,
            // and an offset of 100 or more gives an empty list.
            return result.Skip(offset).Take(limit).ToList();
        }

        /// <summary>
        /// Three fixed items, two newspapers and one YouTube video, with IncrementId 12, 11 and 1;
        /// offset and limit have no effect.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Media>> GetNewspapersAsync1(string organizationAlias, int offset, int limit)
        {
            var media_1 = new Media
            {
                DateTime = DateTime.Now,
                Id = Guid.NewGuid().ToString(),
                IncrementId = 12,
                IsRead = false,
                PreviewImageUrl = "https://housing-news.example/upload/resize_cache/iblock/de8/178_240_1/Issue1113-_pdf.io_-_pdf.io_-_1_.jpg",
                Teaser = "В этом номере:\r\nКоронавирус: как уберечь себя от опасной инфекции?\r\n«Антирейтинг-2019»: кто регулярно пренебрегал правилами пожарной безопасности?\r\nПоправки в Конституцию: Что? Где? Зачем?\r\nИ многое другое...",
                Title = "Коронавирус: как уберечь себя от опасной инфекции?",
                Type = "NEWSPAPER",
                Url = "https://housing-news.example/upload/iblock/f1b/Issue1113.pdf"
            };
            var media_2 = new Media
            {
                DateTime = DateTime.Now,
                Id = Guid.NewGuid().ToString(),
                IncrementId = 11,
                IsRead = false,
                PreviewImageUrl = "https://housing-news.example/upload/resize_cache/iblock/1e5/256_376_1/Gazeta-fevral-2020-1-str..jpg",
                Teaser = "В этом номере:\r\nВ восьмом районе разработали слагаемые добрососедства\r\nПремьера 2020 года - новый квартал\r\n<Северяне> массово украшают лифты\r\nИ многое другое...\r\n",
                Title = "ПРИЗЫ ЗА СЕМЕЙНОЕ ТВОРЧЕСТВО",
                Type = "NEWSPAPER",
                Url = "https://housing-news.example/upload/iblock/830/Gazeta-fevral-2020.pdf"
            };
            var media_3 = new Media
            {
                DateTime = DateTime.Now,
                Id = Guid.NewGuid().ToString(),
                IncrementId = 1,
                IsRead = false,
                PreviewImageUrl = "https://img.youtube.com/vi/3taCjTpbDRE/maxresdefault.jpg",
                Teaser = "Иван Петров о работе УК в связи с указом президента РФ «Об объявлении в Российской Федерации нерабочих дней»",
                Title = "Обращение гендиректора УК «Северный»",
                Type = "YOUTUBE",
                Url = "https://www.youtube.com/watch?v=3taCjTpbDRE&feature=emb_logo"
            };
            return new List<Media> { media_1, media_2, media_3 };
        }

        /// <summary>
        /// Returns only the video item also found in GetNewspapersAsync1, rebuilt with a new Id;
        /// offset and limit have no effect.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Media>> GetVideosAsync(string organizationAlias, int offset, int limit)
        {
            var media_3 = new Media
            {
                DateTime = DateTime.Now,
                Id = Guid.NewGuid().ToString(),
                IncrementId = 1,
                IsRead = false,
                PreviewImageUrl = "https://img.youtube.com/vi/3taCjTpbDRE/maxresdefault.jpg",
                Teaser = "Иван Петров о работе УК в связи с указом президента РФ «Об объявлении в Российской Федерации нерабочих дней»",
                Title = "Обращение гендиректора УК «Северный»",
                Type = "YOUTUBE",
                Url = "https://www.youtube.com/watch?v=3taCjTpbDRE&feature=emb_logo"
            };
            return new List<Media> { media_3 };
        }
    }
}
