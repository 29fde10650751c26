/*
 * Code-behind for a XAML-compiled content page whose constructor only loads the page's markup.
 */
namespace Welnolin.SmartCitySpace.Views.Designer
{
    using System.ComponentModel;
    
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using Welnolin.SmartCitySpace.Controls;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColoredBoxPlayPage : ContentPage
    {
        public ColoredBoxPlayPage()
        {
            // Builds the page from its XAML, so any named elements stay null until this call
            // returns.
            this.InitializeComponent();
        }
    }
}
