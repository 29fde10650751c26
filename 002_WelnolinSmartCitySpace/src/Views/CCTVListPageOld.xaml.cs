/*
 * Page that, each time it appears, takes its view model from the binding context and loads the
 * CCTV item list only if nothing is loaded yet.
 */
using Welnolin.SmartCitySpace.ViewModels;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CCTVListPageOld : ContentPage
    {
        public CCTVListViewModel ViewModel { get; set; }
        public CCTVListPageOld()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The binding context must already hold a CCTVListViewModel before the page appears,
            // because the cast gives null otherwise and the next line reads from the result.
            ViewModel = this.BindingContext as CCTVListViewModel;
            // Loading runs only while the item list is empty, so later appearances reuse the items
            // already loaded.
            if (ViewModel.CCTVItems.Count <= 0)
            {
                await ViewModel.LoadAsync();
            }
        }
        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }
        private void Button_Clicked(object sender, EventArgs e)
        {
            
        }
        private void CachedImage_DownloadProgress(object sender, FFImageLoading.Forms.CachedImageEvents.DownloadProgressEventArgs e)
        {

        }
    }
}
