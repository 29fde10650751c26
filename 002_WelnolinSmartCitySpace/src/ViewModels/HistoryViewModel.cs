/*
 * Two paged lists, payments and bills, for one account. The owner sets Account and then runs
 * LoadCommand, and the refreshable base calls GetListData with an offset and limit. Without an
 * account or an account Id, each list returns an empty page without calling the service.
 */
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork;
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;
using FileResult = Xamarin.Essentials.FileResult;

using System.Collections.Generic;
using Xamarin.Forms;
using Plugin.Permissions.Abstractions;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.ViewModels.Base;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class PaymentHistoryViewModel : RefreshableViewModel<PaymentHistory>
    {
        public IAccountWebWork DataStore => DependencyService.Get<IAccountWebWork>();
        public Command LoadCommand { get; set; }
        public Account Account { get; set; }

        public PaymentHistoryViewModel()
        {
            LoadCommand = new Command(async () =>
                await ExecuteLoadAsync(0, Limit, true));
            IsBusy = false;
        }

        protected override async Task<List<PaymentHistory>> GetListData(int offset, int limit)
        {
            // Guards against a load started before an account with an Id is assigned; in that case
            // the list shows no entries.
            if (Account == null || Account.Id == null)
            {
                return new List<PaymentHistory>();
            }

            return await DataStore.GetPaymentHistoryByAsync(Account.Id, offset, limit);
        }
    }

    public class BillHistoryViewModel : RefreshableViewModel<BillHistory>
    {
        public IAccountWebWork DataStore => DependencyService.Get<IAccountWebWork>();
        public Command LoadCommand { get; set; }
        public Account Account { get; set; }

        public BillHistoryViewModel()
        {
            LoadCommand = new Command(async () =>
                await ExecuteLoadAsync(0, Limit, true));
            IsBusy = false;
        }

        protected override async Task<List<BillHistory>> GetListData(int offset, int limit)
        {
            if (Account == null || Account.Id == null)
            {
                return new List<BillHistory>();
            }

            // Bills come from the same account service as payments and use the same offset and
            // limit paging.
            return await DataStore.GetBillHistoryByAsync(Account.Id, offset, limit);
        }
    }
}
