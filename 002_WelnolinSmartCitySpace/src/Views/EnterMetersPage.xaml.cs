/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Welnolin.SmartCitySpace.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterMetersPage : ContentPage
    {
        public EnterMetersPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
