/*
 * Wraps a single Item for a detail page; the title is the item's text, or null when no item is
 * given.
 */
using Welnolin.SmartCitySpace.Models;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class ItemDetailViewModel : BaseViewModel
    {
        public Item Item { get; set; }
        public ItemDetailViewModel(Item item = null)
        {
            Title = item?.Text;
            Item = item;
        }
    }
}
