/*
 * Each time the page appears, it takes the MediaViewModel from its binding context, creating one
 * with DataType "YOUTUBE" if none is set, then runs its load command; Refresh repeats that load.
 */
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoListPage : ContentPage, IRefreshableView
    {
        public MediaViewModel viewModel { get; set; }

        public VideoListPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A binding context of another type makes this cast throw, so only null leads to a new
            // model.
            viewModel = (MediaViewModel)BindingContext;
            if (viewModel == null) 
            {
                viewModel = new MediaViewModel();
                viewModel.DataType = "YOUTUBE";
                BindingContext = viewModel;
            }

            Refresh();
        }

        public void Refresh()
        {
            // This does nothing before the first OnAppearing or when LoadCommand is null.
            viewModel?.LoadCommand?.Execute(null);
        }

    }
}
