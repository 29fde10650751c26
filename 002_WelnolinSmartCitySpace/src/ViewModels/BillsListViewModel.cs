/*
 * Loads the accounts linked to one realty for the current user into an observable list.
 * PropertyObject must be set before LoadBills runs, because its Id is read inside the action.
 * Results are appended to Accounts without clearing it first.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Collections.ObjectModel;

using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class BillsListViewModel : BaseViewModel
    {
        public ObservableCollection<Account> Accounts { get; set; }
        public Realty PropertyObject { get; set; }

        public Command LoadCommand;

        public BillsListViewModel()
        {
            Accounts = new ObservableCollection<Account>();
            LoadCommand = new Command(() => LoadBills());
            IsBusy = false;
        }

        public void LoadBills()
        {
            ExecuteAction(async () =>
            {
                (await DependencyService.Get<IAccountWebWork>().GetAccountsByRealtyAndCurrentUser(PropertyObject.Id)).ForEach(x => Accounts.Add(x));
            });

        }

    }
}
