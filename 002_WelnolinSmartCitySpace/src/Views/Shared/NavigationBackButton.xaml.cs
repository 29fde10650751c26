/*
 * A reusable content view whose layout comes from its XAML markup, which is compiled at build
 * time.
 */
using Xamarin.Forms;
using FFImageLoading.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationBackButton : ContentView
    {
        public NavigationBackButton()
        {
            // Builds the child elements declared in the XAML; without this call the view shows
            // nothing.
            InitializeComponent();
        }
    }
}
