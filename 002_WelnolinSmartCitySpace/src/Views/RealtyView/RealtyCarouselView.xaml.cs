/*
 * A Xamarin.Forms content view whose layout comes from its compiled XAML.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.RealtyView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RealtyCarouselView : ContentView
    {
        public RealtyCarouselView()
        {
            // Builds the XAML-declared children, so named elements exist only after this call.
            InitializeComponent();
        }

		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{

		}
	}
}
