/*
 * Gives a tab-related control a settable image source string.
 */
namespace Welnolin.SmartCitySpace.Controls
{
    public interface ITabProvider
    {
        string ImageSource { get; set; }
    }
}
