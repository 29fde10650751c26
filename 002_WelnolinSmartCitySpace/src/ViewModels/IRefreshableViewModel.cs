/*
 * Pairs a settable IsRefreshing flag with a Xamarin.Forms refresh Command.
 */
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public interface IRefreshableViewModel
    {
        bool IsRefreshing { get; set; }
        Command RefreshCommand { get; }
    }
}
