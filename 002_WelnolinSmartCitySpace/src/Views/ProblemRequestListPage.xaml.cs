/*
 * Lists problem requests and opens a detail page for the selected one. Each appearance reads the
 * view model from the binding context and starts a list refresh; selection pairs the request with
 * the view model's selected realty.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Localization;


namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProblemRequestListPage : ContentPage, IRefreshableView
    {
		public ProblemRequestsViewModel viewModel { get; set; }

		public ProblemRequestListPage()
        {
            InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// The cast throws unless the caller set a ProblemRequestsViewModel as the binding
			// context, and selection later reads SelectedRealty from it.
			viewModel = (ProblemRequestsViewModel)this.BindingContext;

			this.Refresh();
		}

		async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null)
				return;

			//Deselect Item
			((ListView)sender).SelectedItem = null;
		}

		public void Refresh()
		{
			MyListView.BeginRefresh();
		}

		async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection below raises this event again with null, so this return ends
			// that second pass.
			if(e.SelectedItem == null)
			{
				return;
			}

			//Deselect Item
			((ListView)sender).SelectedItem = null;

			var item = new ProblemRequestViewModel();
			item.ProblemRequest = (ProblemRequest)e.SelectedItem;
			item.Realty = viewModel.SelectedRealty;


			var newPage = new ProblemRequestViewPage2();
			newPage.BindingContext = item;

			// The title joins the localized label, " #" and the request's display number.
			newPage.Title = Text.Get(TT.PROBLEM_REQUEST, Lan.CURRENT) + " #" + item.ProblemRequest.DisplayNumber;


			await Navigation.PushAsync(newPage);
		}
	}
}
