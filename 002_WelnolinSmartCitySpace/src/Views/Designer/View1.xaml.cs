/*
 * Compiled XAML content view whose constructor only loads its markup; it is marked not visible at
 * design time.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Designer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]		
    [DesignTimeVisible(false)]
    public partial class View1 : ContentView
    {
        public View1()
        {
            InitializeComponent();
        }
    }
}
