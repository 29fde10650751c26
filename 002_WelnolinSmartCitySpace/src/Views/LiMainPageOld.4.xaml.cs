using DLToolkit.Forms.Controls;
using Welnolin.SmartCitySpace.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiMainPageOld : ContentPage, IRefreshableView
    {
        public LiMainPageOld()
        {
            // Loads the compiled XAML; the bindings stay empty until a BindingContext with these
            // properties is assigned.
            InitializeComponent();
        }
    }
}
