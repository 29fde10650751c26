/*
 * Single-method contract for a view that can be told to refresh.
 */
namespace Welnolin.SmartCitySpace.Views
{
    public interface IRefreshableView
    {
        void Refresh();
    }
}
