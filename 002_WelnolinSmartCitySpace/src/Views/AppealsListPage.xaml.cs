/*
 * Lists appeals using a view model taken from its BindingContext. Each appearance starts a list
 * refresh, and selecting an appeal pushes an AppealViewPage for that appeal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppealsListPage : ContentPage, IRefreshableView
    {
		public AppealsViewModel viewModel { get; set; }

		public AppealsListPage()
        {
            InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// This cast throws if the BindingContext is of another type; a null context leaves
			// viewModel null.
			viewModel = (AppealsViewModel)this.BindingContext;

			this.Refresh();
		}

		void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null)
				return;

			((ListView)sender).SelectedItem = null;
		}

		public void Refresh()
		{
			// BeginRefresh sets the list's IsRefreshing, which raises its refresh command or
			// event, so reloading happens there.
			MyListView.BeginRefresh();
		}

		async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem == null)
			{
				return;
			}

			((ListView)sender).SelectedItem = null;

			var newPage = new AppealViewPage();
			newPage.BindingContext = new AppealViewModel { Appeal = (Appeal)e.SelectedItem };

			await Navigation.PushAsync(newPage);
		}
	}
}
