/*
 * Pushes an ImageViewPage onto the main page's navigation stack when an image is tapped, giving it
 * that image's source.
 */
using FFImageLoading.Forms;
using Welnolin.SmartCitySpace.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Controls
{
	public partial class AttachmentView : ContentView
	{
		public AttachmentView()
		{
			InitializeComponent();
		}

		async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// The sender must be a CachedImage; any other sender makes this cast throw.
			var photo = new ImageViewPage { BindingContext = ((CachedImage)sender).Source };
			await Application.Current.MainPage.Navigation.PushAsync(photo);
		}
	}
}
