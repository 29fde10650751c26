/*
 * Xamarin.Forms page with compiled XAML whose constructor only loads that markup.
 */
using Welnolin.SmartCitySpace.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DesignerMeterPage : ContentPage {
		public DesignerMeterPage() {
			// Builds the XAML-declared controls; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
