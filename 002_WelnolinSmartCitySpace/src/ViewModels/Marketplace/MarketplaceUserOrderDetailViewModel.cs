/*
 * Holds one user order and its realty for the order detail page; both are set by the orders list
 * when the page opens.
 */
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Models.Marketplace;
using Welnolin.SmartCitySpace.WebWork;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels.Marketplace {
	public class MarketplaceUserOrderDetailViewModel : BaseViewModel{
		public IMarketPlaceWebWork DataStore => DependencyService.Get<IMarketPlaceWebWork>();
		public MarketplaceUserOrder UserOrder { get; set; }

		private Realty realty;
		public Realty Realty {
			get { return realty; }
			set {
				// A null assignment is ignored, so the previous realty is kept.
				if (value != null) {
					realty = value;
					OnPropertyChanged(nameof(Realty));
				} 
			}
		}

		public MarketplaceUserOrderDetailViewModel() {
			IsBusy = false;
		}
	}
}
