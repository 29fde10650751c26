/*
 * Shows a list of Item records from an IDataStore and adds items published by NewItemPage under
 * the "AddItem" message. ExecuteLoadItemsCommand clears the list and then refills it from the
 * store.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;

using Xamarin.Forms;

using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.Services;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class ItemsViewModel : BaseViewModel
    {
        public ObservableCollection<Item> Items { get; set; }
        /// <summary>
        /// When DependencyService returns null, this falls back to a MockDataStore created on each
        /// access.
        /// </summary>
        public IDataStore<Item> DataStore => DependencyService.Get<IDataStore<Item>>() ?? new MockDataStore();

        public Command LoadItemsCommand { get; set; }

        public ItemsViewModel()
        {
            Title = "Browse";
            Items = new ObservableCollection<Item>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());

            MessagingCenter.Subscribe<NewItemPage, Item>(this, "AddItem", async (obj, item) =>
            {
                // The item is shown in the list before the store call is awaited.
                Items.Add(item);
                await DataStore.AddItemAsync(item);
            });
        }

        async Task ExecuteLoadItemsCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                Items.Clear();
                // The argument true is passed to the store's GetItemsAsync; exceptions from the
                // store are only written to debug output, which can leave the list empty.
                var items = await DataStore.GetItemsAsync(true);
                foreach (var item in items)
                {
                    Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
