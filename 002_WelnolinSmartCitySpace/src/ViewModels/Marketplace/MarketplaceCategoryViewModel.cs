/*
 * Lists the services of one marketplace category for the selected realty and opens a service page
 * for a tapped item. The creator sets Realty and Category, then runs LoadCommand. Category must be
 * set before loading, or the list comes back empty.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Models.Marketplace;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.Views.Marketplace;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Welnolin.SmartCitySpace.WebWork;
using Xamarin.Forms.Xaml;
using Welnolin.SmartCitySpace.WebWork.Raw;

namespace Welnolin.SmartCitySpace.ViewModels.Marketplace {
	public class MarketplaceCategoryViewModel : RefreshableRealtyViewModel<MarketplaceService> {
		private Realty realty;

		public IMarketPlaceWebWork DataStore => DependencyService.Get<IMarketPlaceWebWork>();
		public Command LoadCommand { get; set; }
		public Command OpenServiceCommand { get; set; }
		public Realty Realty {
			get { return realty; }
			internal set {
				realty = value;
				OnPropertyChanged(nameof(Realty));
			}
		}

		private MarketplaceServiceCategory _category;
		public MarketplaceServiceCategory Category {
			get { return _category; }
			// Setting Category raises no change notification; it is meant to be set before the
			// load runs.
			set { _category = value; }
		}

		public MarketplaceCategoryViewModel() {

			LoadCommand = new Command(async () => {
				await ExecuteLoadAsync(0, Limit, true);
			});

			// Passes the shared SelectedRealty, not this model's Realty, on to the service page.
			OpenServiceCommand = new Command(async (x) => {
				MarketplaceServiceViewPage page = new MarketplaceServiceViewPage();
				MarketplaceServiceViewModel viewModel = new MarketplaceServiceViewModel {
					Realty = this.SelectedRealty,
					Service = x as MarketplaceService,
				};
				if (x != null) {
					if (x is MarketplaceService) {
						page.Title = (x as MarketplaceService).Title;
					}
				}
				page.BindingContext = viewModel;
				await Application.Current.MainPage.Navigation.PushAsync(page);

			});
			IsBusy = false;
		}

		/// <summary>
		/// A null category yields an empty list without a request. Otherwise the services are
		/// fetched by category Id and the selected realty's account number.
		/// </summary>
		protected override async Task<List<MarketplaceService>> GetListData(int offset, int limit) {
			if (_category != null) {
				return await DataStore.GetMarketplaceServices(_category.Id, SelectedRealty.AccountNumber);
			} else {
				return new List<MarketplaceService>();
			}
		}

		/// <summary>
		/// Reloads the service list whenever the realty changes.
		/// </summary>
		public override void OnRealtyChanged(Realty newRealty) {
			base.OnRealtyChanged(newRealty);
			LoadCommand.Execute(null);
		}
	}
}
