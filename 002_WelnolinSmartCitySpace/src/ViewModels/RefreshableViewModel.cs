/*
 * Provides paged list loading for a view model: a subclass supplies GetListData(offset, limit),
 * and ExecuteLoadAsync fills Items and updates IsEmpty and the load-more flag. RefreshCommand
 * reloads the first page, replacing the current items, and then sends a "Refresh" message keyed by
 * the item type's name. LoadMoreCommand appends the next page, starting at the current item count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public abstract class RefreshableViewModel<T> : BaseViewModel
    {
        public RefreshableViewModel() : base()
        {
            IsBusy = false;
            Items = new ObservableCollection<T>();
        }

        public ObservableCollection<T> Items { get; set; }

        bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
                OnPropertyChanged(nameof(IsShowLoadMoreButton));
            }
        }

        bool _isEmpty;
        public bool IsEmpty
        {
            get => _isEmpty;
            set
            {
                _isEmpty = value;
                OnPropertyChanged(nameof(IsEmpty));
            }
        }

        private int lastLimit = Limit;

        /// <summary>
        /// Exceptions from GetListData are not caught here and reach the caller; lastLimit and
        /// Items change only when it succeeds.
        /// </summary>
        protected async Task ExecuteLoadAsync(int offset, int limit, bool isClearBeforeAdd = true)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                var result = await GetListData(offset, limit);

                lastLimit = limit;

                Items.AddAll(result, isClearBeforeAdd);

                // IsEmpty's setter already notifies, so this extra notification repeats the change
                // event.
                IsEmpty = Items.Count <= 0;
                OnPropertyChanged(nameof(IsEmpty));
                OnPropertyChanged(nameof(IsShowLoadMoreButton));

            }
            finally
            {
                IsBusy = false;
            }
        }

        protected abstract Task<List<T>> GetListData(int offset, int limit);

        /// <summary>
        /// Each read of this property returns a new Command instance.
        /// </summary>
        public Command RefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    IsRefreshing = true;

                    await ExecuteLoadAsync(0, Limit, true);

                    IsRefreshing = false;

                    MessagingCenter.Send(this, typeof(T).Name, "Refresh");
                });
            }
        }

        /// <summary>
        /// With Limit 10 and ten items the button shows; after a page returns only 4 items on a
        /// fresh load, Items.Count is 4, which is below 10, so it hides.
        /// </summary>
        public bool IsShowLoadMoreButton { get => !IsRefreshing && !(Items.Count < lastLimit); }

        public Command LoadMoreCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // The current count serves as the next offset: with 10 items loaded this
                    // requests offset 10, limit 10.
                    await ExecuteLoadAsync(Items.Count, Limit, false);
                    IsRefreshing = false;
                });
            }
        }



    }
}
