/*
 * A Xamarin.Forms page that, on each appearance, reads its binding context as the camera list view
 * model and asks it to load cameras only while its list is empty.
 */
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CCTVListPage : ContentPage
    {
        public CCTVListViewModel ViewModel { get; set; }

        public CCTVListPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing() 
        {
            base.OnAppearing();
            // The as cast yields null for an unset or differently typed binding context, so the
            // check below skips loading.
            ViewModel = BindingContext as CCTVListViewModel;
            // Loads when the list is empty, so returning from a camera keeps the cameras shown.
            if (ViewModel != null && ViewModel.CCTVItems.Count <= 0)
            {
                await ViewModel.LoadAsync();
            }
        }

        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
