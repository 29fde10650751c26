/*
 * Lists the user's marketplace orders for the selected realty and opens a detail page for a tapped
 * order. The list reloads from offset 0 on every realty change.
 */
using Welnolin.SmartCitySpace.Models.Marketplace;
using Welnolin.SmartCitySpace.Views.Marketplace;
using Welnolin.SmartCitySpace.WebWork;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels.Marketplace {
	public class MarketplaceUserOrdersViewModel : RefreshableRealtyViewModel<MarketplaceUserOrder>{

		public IMarketPlaceWebWork DataStore => DependencyService.Get<IMarketPlaceWebWork>();

		public MarketplaceUserOrdersViewModel() {
			LoadCommand = new Command(async () => {
				await ExecuteLoadAsync(0, Limit, true);
			});
			// The detail model gets the current realty and the tapped order. A parameter that is
			// not a MarketplaceUserOrder leaves the order null and the page untitled.
			OpenDetailCommand = new Command(async (x) => {
				MarketplaceUserOrderDetailPage page = new MarketplaceUserOrderDetailPage();
				MarketplaceUserOrderDetailViewModel viewModel = new MarketplaceUserOrderDetailViewModel {
					Realty=this.SelectedRealty,
					UserOrder = x as MarketplaceUserOrder
				};
				if (x != null) {
					if (x is MarketplaceUserOrder) {
						page.Title = (x as MarketplaceUserOrder).ServiceTitle;
					}
				}
				page.BindingContext = viewModel;
				await Application.Current.MainPage.Navigation.PushAsync(page);
			});
			IsBusy = false;
		}
		public Command LoadCommand { get; set; }
		public Command OpenDetailCommand { get; set; }

		/// <summary>
		/// Fetches every order for the selected realty's account number, so SelectedRealty must be
		/// set before loading.
		/// </summary>
		protected override async Task<List<MarketplaceUserOrder>> GetListData(int offset, int limit) {
			return await DataStore.GetMarketplaceUserOrders(SelectedRealty.AccountNumber);
		}
		public override void OnRealtyChanged(Models.Realty newRealty) {
			base.OnRealtyChanged(newRealty);

			LoadCommand.Execute(null);
		}

	}

}
