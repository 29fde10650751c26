/*
 * A page with no logic of its own: the constructor only loads its XAML content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewProblemRequestPage : ContentPage
    {
        public NewProblemRequestPage()
        {
            InitializeComponent();
        }
    }
}
