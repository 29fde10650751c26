/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CCTVItem : ContentView
    {
        public CCTVItem()
        {
            // Loads the children declared in XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
