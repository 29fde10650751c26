/*
 * A list cell for outgoing items: its button opens the bound file's path in an external program,
 * and tapping its cached image opens an image page.
 */
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Controls
{
    public partial class OutgoingViewCell : ViewCell
    {
        public OutgoingViewCell()
        {
            InitializeComponent();
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A wrong sender or binding context type throws here and is passed to
                // App.RegisterException.
                var button = (Button)sender;
                var fileInfo = (FileInfo)button.BindingContext;
                MediaHelper.Instance.OpenInExternalProgram(fileInfo.Path);
            }
            catch (Exception ex)
            {
                App.RegisterException(ex);
            }
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var page = new ImageViewPage();
            // The new page is bound to the image's source, not to the image itself.
            page.BindingContext = ((FFImageLoading.Forms.CachedImage)sender).Source;
            await Application.Current.MainPage.Navigation.PushAsync(page);
        }
    }
}
