using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views
{
    /// <summary>
    /// Sender of the "AddItem" message ItemsViewModel listens to; nothing opens it.
    /// </summary>
    public class NewItemPage : ContentPage
    {
    }
}
