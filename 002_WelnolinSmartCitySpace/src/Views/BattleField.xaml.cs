/*
 * Code-behind for a Xamarin.Forms view whose XAML is compiled; it only loads that markup.
 */
using Welnolin.SmartCitySpace.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BattleField : ContentView
    {
        public BattleField()
        {
            // Builds the XAML-declared children; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
