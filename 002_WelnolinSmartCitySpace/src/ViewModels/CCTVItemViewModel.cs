/*
 * Fetches the video stream URL for one camera and publishes it to the bound page.
 * CCTVListViewModel creates this model with CCTVItem and CurrentAccount already set, and both are
 * read inside LoadAsync.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class CCTVItemViewModel : BaseViewModel
    {

        public CCTVItem CCTVItem { get; set; }

        public Command LoadCommand { get; set; }

        public string VideoStreamUrl { get; set; } = string.Empty;

        public string CurrentAccount { get; set; }

        private ICCTVWebWork WebWork = DependencyService.Get<ICCTVWebWork>();

        public CCTVItemViewModel()
        {
            Title = "Видеонаблюдение";

            LoadCommand = new Command(async () => await LoadAsync());

            IsBusy = false;
        }

        public async Task LoadAsync()
        {

            // A second call made while a fetch is still running returns without fetching.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                VideoStreamUrl = await WebWork.GetCCTVURLAsync(CurrentAccount, CCTVItem.CameraId);
 
                // VideoStreamUrl is a plain auto-property, so the page only learns of the new
                // value through this explicit notification.
                OnPropertyChanged(nameof(VideoStreamUrl));
            }
            catch (Exception ex)
            {
                // On failure the URL keeps its previous value, and the finally block clears the
                // busy flag.
                App.RegisterException(ex);

            }
            finally
            {
                IsBusy = false;
            }
        }

    }
}
