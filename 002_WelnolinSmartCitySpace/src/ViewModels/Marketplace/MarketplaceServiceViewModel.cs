/*
 * Shows one marketplace service and opens the order form for it. The selected realty is read from
 * and written to the shell's shared PropertyObjectsViewModel.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Models.Marketplace;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.Views.Marketplace;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Welnolin.SmartCitySpace.WebWork;
using Xamarin.Forms.Xaml;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Welnolin.SmartCitySpace.ViewModels.Base;

namespace Welnolin.SmartCitySpace.ViewModels.Marketplace {
	public class MarketplaceServiceViewModel : BaseViewModel,IRealtyViewModel {
		private Realty realty;

		public IMarketPlaceWebWork DataStore => DependencyService.Get<IMarketPlaceWebWork>();
		public Command OrderServiceCommand { get; set; }

		public ObservableCollection<Realty> Realties => ((AppShell)Shell.Current).PropertyObjectsViewModel.Realties;
		public Realty SelectedRealty {
			get => ((AppShell)Shell.Current).PropertyObjectsViewModel.SelectedRealty;
			set {
				((AppShell)Shell.Current).PropertyObjectsViewModel.SelectedRealty = value;
				OnPropertyChanged("SelectedRealty");
				OnRealtyChanged(value);
			}
		}

		public virtual void OnRealtyChanged(Realty newRealty) {
		}

		/// <summary>
		/// Set by the page that opens this one; it is kept separate from the shared SelectedRealty.
		/// </summary>
		public Realty Realty {
			get { return realty; }
			internal set {
				realty = value;
				OnPropertyChanged(nameof(Realty));
			}
		}
		public MarketplaceService Service { get; set; }

		public MarketplaceServiceViewModel() {

			// Awaits Load before binding and pushing the page, so the user's phone and email are
			// already filled in when the form appears.
			OrderServiceCommand = new Command(async () => {
				MarketplaceUserOrderPage page = new MarketplaceUserOrderPage();
				MarketplaceNewUserOrderViewModel viewModel = new MarketplaceNewUserOrderViewModel {
					Service = this.Service
				};
				await viewModel.Load();
				page.BindingContext = viewModel;
				page.Title = Service.Title;
				await Application.Current.MainPage.Navigation.PushAsync(page);

			});
			IsBusy = false;
		}
	}
}
