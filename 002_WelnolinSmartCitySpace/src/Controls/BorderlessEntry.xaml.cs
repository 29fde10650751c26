/*
 * Entry subclass whose look comes from its compiled XAML; the constructor only loads that markup.
 */
using FFImageLoading.Work;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BorderlessEntry : Entry
	{
		public BorderlessEntry()
		{
			InitializeComponent();
		}
	}
}
