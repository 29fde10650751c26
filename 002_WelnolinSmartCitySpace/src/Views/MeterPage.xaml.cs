/*
 * Code-behind for a content page whose layout comes from compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeterPage : ContentPage
    {
        public MeterPage()
        {
            // Builds the controls declared in this page's XAML.
            InitializeComponent();
        }
    }
}
