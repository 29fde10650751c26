/*
 * Hosts the marketplace's two tabs, the category list and the user's orders. The selected realty
 * is kept in the shell's shared PropertyObjectsViewModel, and every change is passed on to both
 * child view models.
 */
using Welnolin.SmartCitySpace.Models;
using System.Collections.ObjectModel;
using Welnolin.SmartCitySpace.ViewModels.Base;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels.Marketplace {
	public class MarketplaceMainViewModel : BaseViewModel,IRealtyViewModel {
		public MarketplaceCategoryListViewModel CategoryList { get; set; }
		public MarketplaceUserOrdersViewModel UserOrders { get; set; }

		/// <summary>
		/// Assumes Shell.Current is an AppShell, and reads the realty list shared across the app.
		/// </summary>
		public ObservableCollection<Realty> Realties => ((AppShell)Shell.Current).PropertyObjectsViewModel.Realties;
		public Realty SelectedRealty {
			get => ((AppShell)Shell.Current).PropertyObjectsViewModel.SelectedRealty;
			// Stores the choice in the shared shell model first, so both children read the new
			// realty when they reload in OnRealtyChanged.
			set {
				((AppShell)Shell.Current).PropertyObjectsViewModel.SelectedRealty = value;
				OnPropertyChanged("SelectedRealty");
				OnRealtyChanged(value);
			}
		}
		
		public MarketplaceMainViewModel() {
			this.CategoryList = new MarketplaceCategoryListViewModel();
			this.UserOrders = new MarketplaceUserOrdersViewModel();
		}

		public virtual void OnRealtyChanged(Realty newRealty) {
			CategoryList.OnRealtyChanged(newRealty);
			UserOrders.OnRealtyChanged(newRealty);
		}
	}
}
