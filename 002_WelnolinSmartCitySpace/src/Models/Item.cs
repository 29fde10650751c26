/*
 * Plain data record carrying an identifier, a text and a description.
 */
namespace Welnolin.SmartCitySpace.Models
{
    public class Item : IId
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
