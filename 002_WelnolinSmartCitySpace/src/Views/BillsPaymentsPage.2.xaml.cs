using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Models;
using System;
using System.Linq;
using Welnolin.SmartCitySpace.ViewModels;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views
{
    public partial class BillsPaymentsPage : ContentPage
    {
        /// <summary>
        /// Each read of this property builds a new template.
        /// </summary>
        private DataTemplate AddressItemTemplate => new DataTemplate(() =>
        {
            var label = new Label
            {
                MaxLines = 2,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };
            label.SetBinding(Label.TextProperty, "Address");
            label.SetDynamicResource(VisualElement.StyleProperty, "PrimaryLabel");
            label.SetDynamicResource(Label.TextColorProperty, "BarShellTextColor");
            return label;
        });

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (BindingContext != null)
            {
                ViewModel = (AccountViewModel)BindingContext;
            }
            else
            {
                var viewModel = new AccountViewModel();
                // The page is opened for one specific account, so switching realty is turned off.
                viewModel.IsRealtyChangeEnabled = false;

                // If no realty holds an account whose Id equals ObjectId, ViewModel and
                // BindingContext stay unset, and the null-conditional calls below do nothing.
                var realties = await App.Realties.GetRealtiesByUser(AccountManager.CurrentUserId, true);

                foreach (var realty in realties)
                {
                    var account = realty.Accounts.Where(z => z.Id == ObjectId).FirstOrDefault();

                    if (account != null)
                    {
                        viewModel.Account = account;
                        viewModel.SelectedRealty = realty;
                        ViewModel = viewModel;
                        BindingContext = ViewModel;
                        // The first realty containing the account wins. Later duplicates are
                        // ignored.
                        break;
                    }
                }
            }

            // A null Count makes this comparison false, so only an empty, non-null list triggers a
            // load. A null list is left as it is.
            if (ViewModel?.Account?.BillHistories?.Count <= 0)
                ViewModel.LoadBillHistoryCommand.Execute(null);

            if (ViewModel?.Account?.PaymentHistories?.Count <= 0)
                ViewModel.LoadPaymentHistoryCommand.Execute(null);

            // This runs on every appearance, unlike the histories, which load only when empty.
            ViewModel?.LoadPaymentOptionsCommand.Execute(null);
        }
    }
}
