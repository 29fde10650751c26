/*
 * A CollectionView subclass with no added members, marked for compiled XAML and design-time
 * visibility.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(true)]
    public class UnselectableCollectionView : CollectionView
    {
    }

}
