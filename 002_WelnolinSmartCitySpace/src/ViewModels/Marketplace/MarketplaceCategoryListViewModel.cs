/*
 * Drives the marketplace category screen for the selected realty. It loads the categories, runs a
 * text search over services, and opens category or service pages. Visibility of the category list
 * versus the search results is derived from IsSearchActive and IsBusy. The visibility setters only
 * raise change notifications, so assigning either one just refreshes the bindings.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Models.Marketplace;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.Views.Marketplace;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Welnolin.SmartCitySpace.WebWork;
using Xamarin.Forms.Xaml;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Welnolin.SmartCitySpace.Localization;

namespace Welnolin.SmartCitySpace.ViewModels.Marketplace {
	public class MarketplaceCategoryListViewModel : RefreshableRealtyViewModel<MarketplaceServiceCategory> {

		public IMarketPlaceWebWork DataStore => DependencyService.Get<IMarketPlaceWebWork>();
		public Command LoadCommand { get; set; }
		public Command OpenCategoryCommand { get; set; }
		public Command SearchCommand { get; set; }
		public Command OpenServiceCommand { get; set; }

		public ObservableCollection<MarketplaceService> SearchResults { get; set; }

		public MarketplaceCategoryListViewModel() {
			SearchResults = new ObservableCollection<MarketplaceService>();
			IsSearchActive = false;
			// Reloads categories from offset 0 and then refreshes the visibility bindings; the
			// assigned true values themselves are ignored.
			LoadCommand = new Command(async () => {
				await ExecuteLoadAsync(0, Limit, true);

				IsCategoriesVisible = true;
				IsSearchVisible = false;
			});
			// Builds a category view model sharing the current realty. If the parameter is not a
			// MarketplaceServiceCategory, Category is null and no title is set.
			OpenCategoryCommand = new Command(async (x) => {
				MarketplaceCategoryViewPage page = new MarketplaceCategoryViewPage();
				MarketplaceCategoryViewModel viewModel = new MarketplaceCategoryViewModel {
					Realty = this.SelectedRealty,
					Category = x as MarketplaceServiceCategory
				};
				if (x != null) {
					if (x is MarketplaceServiceCategory) {
						page.Title = (x as MarketplaceServiceCategory).Title;
					}
				}
				// Execute starts the asynchronous load without waiting for it, so the page is
				// bound and pushed while items may still be loading.
				viewModel.LoadCommand.Execute(null);
				page.BindingContext = viewModel;
				await Application.Current.MainPage.Navigation.PushAsync(page);
			});
			// The IsBusy check drops a search started while another is running.
			SearchCommand = new Command(async () => {

				if (IsBusy)
					return;
				IsBusy = true;
				try {
					// Returning here still runs the finally block, so busy is cleared and the
					// search panel is shown without any results.
					if (this.SelectedRealty == null)
						return;
					var tmpResult = await DataStore.SearchMarketplaceServices(SearchString,this.SelectedRealty.AccountNumber);
					SearchResults.AddAll(tmpResult,true);
					OnPropertyChanged(nameof(SearchResults));
				}finally{
					// Clearing IsBusy before touching the visibility properties makes their
					// notifications report the idle state. For example, with a non-blank search
					// string the search list shows and the categories hide.
					IsBusy = false;
					IsCategoriesVisible = false;
					IsSearchVisible = true;
				}
			});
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
			IsCategoriesVisible = true;
			IsSearchVisible = false;
		}

		/// <summary>
		/// With no selected realty, an empty list comes back and no request is sent.
		/// </summary>
		protected override async Task<List<MarketplaceServiceCategory>> GetListData(int offset, int limit) {
			if (SelectedRealty != null) {
				return await DataStore.GetMarketplaceServiceCategories(SelectedRealty.AccountNumber);
            } else {
				return new List<MarketplaceServiceCategory>();
            }
		}

		/// <summary>
		/// Every realty change triggers a full reload of the categories.
		/// </summary>
		public override void OnRealtyChanged(Realty newRealty) {
			base.OnRealtyChanged(newRealty);
			LoadCommand.Execute(null);
		}

		private bool _isSearchActive;
		public bool IsSearchActive {
			get { return _isSearchActive; }
			set {
				_isSearchActive = value;
				OnPropertyChanged(nameof(IsSearchActive));
			}
		}
		private string _searchString= "";
		public string SearchString {
			get { return _searchString; }
			set {
				_searchString = value;
				OnPropertyChanged(nameof(SearchString));
				// Any non-blank text turns search on. Blank or whitespace text turns it off and
				// empties the previous results, so the category list comes back.
				IsSearchActive = !string.IsNullOrWhiteSpace(_searchString);
				if (string.IsNullOrWhiteSpace(_searchString)) {
					SearchResults.Clear();
					OnPropertyChanged(nameof(SearchResults));
				}
				OnPropertyChanged(nameof(IsCategoriesVisible));
				OnPropertyChanged(nameof(IsSearchVisible));
			}
		}

		public bool IsCategoriesVisible {
			get {
				// Shown only when idle and not searching. For example, IsBusy false and
				// IsSearchActive false gives true, while either flag set gives false.
				return !IsSearchActive && !IsBusy;
			}
			set {
				OnPropertyChanged(nameof(IsSearchActive));
				OnPropertyChanged(nameof(IsBusy));
				OnPropertyChanged(nameof(IsCategoriesVisible));
				OnPropertyChanged(nameof(IsSearchVisible));
			}
		}


		public bool IsSearchVisible {
			get {
				// The mirror of IsCategoriesVisible. The two are never both true, and both are
				// false while busy.
				return IsSearchActive && !IsBusy;
			}
			set {
				OnPropertyChanged(nameof(IsSearchActive));
				OnPropertyChanged(nameof(IsBusy));
				OnPropertyChanged(nameof(IsCategoriesVisible));
				OnPropertyChanged(nameof(IsSearchVisible));
			}
		}
	}
}
