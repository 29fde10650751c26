/*
 * Backs the new-order form for one marketplace service. Load prefills contact details from the
 * current user. PostUserOrderCommand copies the service, the optional date and time and the
 * account number into UserOrder, posts it, and reports the result. The caller sets Service and
 * awaits Load before showing the page.
 */
using Welnolin.SmartCitySpace.Auth.v1;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Models.Marketplace;
using Welnolin.SmartCitySpace.WebWork;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels.Marketplace {
	public class MarketplaceNewUserOrderViewModel : CommonRealtyViewModel {

		private DateTime userDate;
		private DateTime userTime;
		private bool isDateActive;
		private bool isTimeActive;
		public IMarketPlaceWebWork DataStore => DependencyService.Get<IMarketPlaceWebWork>();
		public Command PostUserOrderCommand { get; set; }

		public MarketplaceService Service { get; set; }

		public MarketplaceUserOrder UserOrder { get; set; }

		public DateTime UserDate {
			get { return userDate; }
			set {
				userDate = value;
				OnPropertyChanged(nameof(UserDate));
			}
		}

		public DateTime UserTime {
			get { return userTime; }
			set {
				userTime = value;
				OnPropertyChanged(nameof(UserTime));
			}
		}

		/// <summary>
		/// The time picker's value; the picked time of day is kept in UserTime.
		/// </summary>
		public TimeSpan UserTimeOfDay {
			get { return UserTime.TimeOfDay; }
			// Keeps the date part of UserTime and replaces only the time: a UserTime of 09:15 set
			// to 14:30 becomes 14:30 on the same day.
			set { UserTime = UserTime.Date + value; }
		}

		public bool IsTimeActive {
			get { return isTimeActive; }
			set {
				isTimeActive = value;
				OnPropertyChanged(nameof(IsTimeActive));
			}
		}


		public bool IsDateActive {
			get { return isDateActive; }
			set {
				isDateActive = value;
				OnPropertyChanged(nameof(IsDateActive));
			}
		}

		public MarketplaceNewUserOrderViewModel() {
			IsTimeActive = false;
			IsDateActive = false;
			UserOrder = new MarketplaceUserOrder();
			UserDate = DateTime.Now;
			OnPropertyChanged(nameof(UserDate));
			UserTime = DateTime.Now;
			OnPropertyChanged(nameof(UserTime));

			// Service and SelectedRealty must be set before this runs, because both are read
			// without null checks.
			PostUserOrderCommand = new Command(async (x) => {

				UserOrder.ServiceId = Service.Id;
				// An unchecked date or time is sent as an empty string; a checked one is formatted
				// as day.month.year or as 24-hour hours:minutes.
				UserOrder.PreferredDate = IsDateActive ? UserDate.ToString("dd.MM.yyyy") : "";
				UserOrder.PreferredTime = IsTimeActive ? UserTime.ToString("HH:mm") : "";
				UserOrder.UserIdentity = this.SelectedRealty.AccountNumber;
				var result = await DependencyService.Get<IMarketPlaceWebWork>().PostUserOrder(UserOrder);
				// On failure, the message is looked up by the server's token, falling back to the
				// generic data-retrieving error text. The form stays open so the user can retry.
				if (!result.Success) {
					await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE, Lan.CURRENT),
						Text.GetOrDefault(result.MessageToken, Text.Get(TT.DATA_RETRIEVING_ERROR, Lan.CURRENT), Lan.CURRENT),
						Text.Get(TT.CLOSE, Lan.CURRENT));
				} else {

					await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE, Lan.CURRENT),
						Text.Get(TT.USER_ORDER_SEND_SUCCESS, Lan.CURRENT),
						Text.Get(TT.CLOSE, Lan.CURRENT));
					// Leaves the form only after a successful post and after the user closes the
					// confirmation.
					await Application.Current.MainPage.Navigation.PopAsync();
				}

			});
			IsBusy = false;
		}

		/// <summary>
		/// If no user info is returned, the phone and email fields stay as they were.
		/// </summary>
		public async Task Load() {
			UserInfo userInfo = await DependencyService.Get<IUserWebWorks>().GetCurrentUserInfo();
			if (userInfo != null) {
				UserOrder.Phone = userInfo.Phone;
				UserOrder.Email = userInfo.Email;
				OnPropertyChanged(nameof(UserOrder));
			}
		}

		public override void OnRealtyChanged(Realty newRealty) {
			base.OnRealtyChanged(newRealty);
		}
	}
}
