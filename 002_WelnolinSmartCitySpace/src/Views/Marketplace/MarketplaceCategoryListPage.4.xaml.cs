using System;

using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Marketplace
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MarketplaceCategoryListPage : ContentPage, IRefreshableView
	{
		/// <summary>
		///  OnAppearing override for the page to load the data
		/// </summary>
		protected async override void OnAppearing()
		{
			((Marketplace.ViewModels.MarketplaceCategoryListViewModel)this.BindingContext).OnAppearing();

			// The view model loads first, so the page's data is already requested before the
			// onboarding modal is pushed over it.
			if (!App.IsUserLoggedIn)
			{
				// Shown modally without animation.
				await this.Navigation.PushModalAsync(new Onboarding.OnboardingStartPage(), false);
			}
		}
	}
}
