/*
 * Code-behind for a list cell: its button opens the bound file's path in an external program
 * through the shared MediaHelper instance, reporting any failure to App.RegisterException, and
 * tapping its cached image pushes a viewer page.
 */
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncomingViewCell : ViewCell
    {
        public IncomingViewCell()
        {
            InitializeComponent();
        }

        private void Button_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                Button button = (Button)sender;

                // The button's binding context must be a Models.FileInfo; any other value makes
                // the cast throw, which the catch below reports.
                MediaHelper.Instance.OpenInExternalProgram(((Models.FileInfo)button.BindingContext).Path);
            }
            catch (System.Exception ex)
            {
                App.RegisterException(ex);
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // The viewer page is bound to the tapped image's Source, so it shows that same image.
            ImageViewPage imageViewPage = new ImageViewPage() { BindingContext = ((FFImageLoading.Forms.CachedImage)sender).Source };

            await Application.Current.MainPage.Navigation.PushAsync(imageViewPage);
        }
    }
}
