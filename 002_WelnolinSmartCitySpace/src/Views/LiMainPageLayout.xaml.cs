/*
 * Code-behind for a content page whose XAML is compiled ahead of time and loaded in the
 * constructor.
 */
using Welnolin.SmartCitySpace.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiMainPageLayout : ContentPage {
        public LiMainPageLayout() {
            // Builds the controls declared in the XAML, so named elements can be used only after
            // this call.
            InitializeComponent();
        }

        private void Button_Clicked(object sender, EventArgs e) {
        }
    }
}
