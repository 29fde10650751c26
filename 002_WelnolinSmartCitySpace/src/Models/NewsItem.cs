/*
 * Plain news record holding an identifier, text, description, album image link, title and artist,
 * with no computed members.
 */
namespace Welnolin.SmartCitySpace.Models
{
    public class NewsItem : IId
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
        public string AlbumImageUrl {get; set;}
        public string Title { get; set; }
        public string Artist { get; set; }
    }
}
