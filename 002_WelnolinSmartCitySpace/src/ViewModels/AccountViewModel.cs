/*
 * Presents one billing account with its balance, payment history, bill history and payment
 * options. Assigning Account is the hub: it derives the amount to pay, hands the account to the
 * two child history view models and starts their loads. Realty changes, the load command and
 * history refresh messages all end by assigning Account. IsBusy stays true from construction until
 * a non-null account arrives. Payment options are fetched separately on request and split into a
 * primary option and the rest.
 */
using System.Collections.Generic;
using System.Linq;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.WebWork;
using Microsoft.AppCenter.Analytics;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using FileInfo = System.IO.FileInfo;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class AccountViewModel : CommonRealtyViewModel
    {
        private Account account;
        private string userPaymentAmount;

        public Account Account
        {
            get => account;
            set
            {
                account = value;
                if (account != null)
                {
                    // Only a debt is offered as the amount to pay: an Amount of -1500 gives
                    // "1500", while 200 or 0 gives "0".
                    UserPaymentAmount = (account?.Amount < 0 ? -account?.Amount : 0).ToString();

                    // The child view models are created once and reused, so later assignments only
                    // swap their account and reload them.
                    if (PaymentHistoryViewModel == null)
                        PaymentHistoryViewModel = new PaymentHistoryViewModel();
                    PaymentHistoryViewModel.Account = account;
                    PaymentHistoryViewModel.LoadCommand.Execute(null);
                    OnPropertyChanged(nameof(PaymentHistoryViewModel));

                    if (BillHistoryViewModel == null)
                        BillHistoryViewModel = new BillHistoryViewModel();
                    BillHistoryViewModel.Account = account;
                    BillHistoryViewModel.LoadCommand.Execute(null);
                    OnPropertyChanged(nameof(BillHistoryViewModel));
                }

                // A null assignment marks the view busy again, so it does not keep showing the
                // previous account as loaded.
                IsBusy = account == null;
                OnPropertyChanged(nameof(Account));
            }
        }
        /// <summary>
        /// Falls back to the mock store when DependencyService has no IDataStore&lt;Account&gt;
        /// registered.
        /// </summary>
        public IDataStore<Account> DataStore => DependencyService.Get<IDataStore<Account>>() ?? new MockBillsDataStore();

        public Command LoadAccountCommand { get; set; }
        public Command LoadBillHistoryCommand { get; set; }
        public Command LoadPaymentHistoryCommand { get; set; }
        public Command LoadPaymentOptionsCommand { get; set; }

        public string UserPaymentAmount
        {
            get => userPaymentAmount;
            set
            {
                userPaymentAmount = value;
                OnPropertyChanged(nameof(UserPaymentAmount));
            }
        }
        public string Email { get; set; }

        public Command OpenUrlCommand { get; set; }

        public PaymentHistoryViewModel PaymentHistoryViewModel { get; set; }
        public BillHistoryViewModel BillHistoryViewModel { get; set; }

        public List<PaymentOption> PaymentOptions { get; set; }
        public PaymentOption PrimaryPaymentOption { get; set; }
        public List<PaymentOption> SecondaryPaymentOptions { get; set; }
        public bool IsPaymentAvailable { get; set; }
        public bool IsSecondaryPaymentOptionsAvailable { get; set; }
        public bool IsRealtyChangeEnabled { get; set; } = true;

        public AccountViewModel()
        {
            Title = "Лицевой счет";
            PaymentOptions = new List<PaymentOption>();
            SecondaryPaymentOptions = new List<PaymentOption>();

            LoadAccountCommand = new Command(() => ExecuteLoadAccountCommand());
            LoadBillHistoryCommand = new Command(() => ExecuteBillHistoryCommand());
            LoadPaymentHistoryCommand = new Command(() => ExecutePaymentHistoryCommand());
            LoadPaymentOptionsCommand = new Command(() => ExecuteAction(async () =>
            {
                // This is the platform tag sent to the payment service; every platform other than
                // iOS reports as ANDROID.
                var appType = "ANDROID";
                if (Device.RuntimePlatform == Device.iOS)
                    appType = "IOS";
                PaymentOptions = await DependencyService.Get<IAdvancedPaymentWebWork>().GetPaymentOptions(Account.Id, appType);
                OnPropertyChanged(nameof(PaymentOptions));

                // With an empty list PrimaryPaymentOption is null, Except removes nothing, and
                // both availability flags end up false.
                PrimaryPaymentOption = PaymentOptions.FirstOrDefault();
                OnPropertyChanged(nameof(PrimaryPaymentOption));

                // Except compares by PaymentOption's equality and, being a set operation, also
                // drops duplicate entries among the remaining options.
                SecondaryPaymentOptions = PaymentOptions.Except(new List<PaymentOption> { PrimaryPaymentOption }).ToList();
                OnPropertyChanged(nameof(SecondaryPaymentOptions));

                IsPaymentAvailable = PaymentOptions.Count > 0;
                OnPropertyChanged(nameof(IsPaymentAvailable));

                IsSecondaryPaymentOptionsAvailable = SecondaryPaymentOptions.Count > 0;
                OnPropertyChanged(nameof(IsSecondaryPaymentOptionsAvailable));
            }));
            OpenUrlCommand = new Command(param => ExecuteOpenUrlCommand(param));

            Email = AccountManager.UserInfo?.Email;

            IsBusy = true;

            // When a bill history list sends its refresh message, the account is refetched by
            // number and reassigned, which reloads both histories through the Account setter, and
            // then the realties listeners are told to refresh. A null response keeps the current
            // account.
            Xamarin.Forms.MessagingCenter.Subscribe<RefreshableViewModel<BillHistory>, string>(this,
                typeof(BillHistory).Name, async (x, args) =>
                {
                    var account = await DependencyService.Get<IAccountWebWork>().GetAccountById(Account.AccountNumber);
                    if (account != null)
                    {
                        Account = account;
                        MessagingCenter.Send<IRealtyWebWork>(
                            DependencyService.Get<IRealtyWebWork>(),
                            "Realties");
                    }
                });
            // Payment history messages take the same refresh path as bill history messages.
            Xamarin.Forms.MessagingCenter.Subscribe<RefreshableViewModel<PaymentHistory>, string>(this,
                typeof(PaymentHistory).Name, async (x, args) =>
                {
                    var account = await DependencyService.Get<IAccountWebWork>().GetAccountById(Account.AccountNumber);
                    if (account != null)
                    {
                        Account = account;
                        MessagingCenter.Send<IRealtyWebWork>(
                            DependencyService.Get<IRealtyWebWork>(),
                            "Realties");
                    }
                });
        }
        public override void OnRealtyChanged(Realty newRealty)
        {
            base.OnRealtyChanged(newRealty);

            // Setting IsRealtyChangeEnabled to false pins the shown account; a realty without a
            // primary account also leaves the current one in place.
            if (IsRealtyChangeEnabled && newRealty != null && newRealty.PrimaryAccount != null)
                Account = newRealty.PrimaryAccount;
        }

        private void ExecuteOpenUrlCommand(object param)
        {
            if (param != null)
            {
                // Only bill entries can be opened; a null or any other parameter does nothing.
                if (param is BillHistory)
                {
                    try
                    {
                        MediaHelper.Instance.OpenInExternalProgram((param as BillHistory).BillFileUrl);
                        // The download event is recorded only when opening did not throw; errors
                        // are registered and not rethrown.
                        Analytics.TrackEvent("FileDownload", new Dictionary<string, string> { { "Type", "Bill" } });
                    }
                    catch (System.Exception ex)
                    {
                        App.RegisterException(ex);
                    }
                }
            }
            return;
        }
        private void ExecuteBillHistoryCommand()
        {
            ExecuteAction(async () =>
            {
                // The list is cleared before the request is made, so it stays empty if the request
                // throws.
                Account.BillHistories.Clear();
                var items = await DependencyService.Get<IAccountWebWork>().GetBillHistoryByAsync(Account.Id);
                foreach (var item in items)
                {
                    Account.BillHistories.Add(item);
                }
            });
        }
        private void ExecutePaymentHistoryCommand()
        {
            ExecuteAction(async () =>
            {
                // Payments follow the same clear-then-refill order as bills.
                Account.PaymentHistories.Clear();
                var items = await DependencyService.Get<IAccountWebWork>().GetPaymentHistoryByAsync(Account.Id);
                foreach (var item in items)
                {
                    Account.PaymentHistories.Add(item);
                }
            });
        }
        private void ExecuteLoadAccountCommand()
        {
            ExecuteAction(async () =>
            {
                // Takes the first account from a forced refresh; an empty result sets Account to
                // null and leaves the view busy.
                Account = (await DataStore.GetItemsAsync(true)).FirstOrDefault();
            });
        }
    }
}
