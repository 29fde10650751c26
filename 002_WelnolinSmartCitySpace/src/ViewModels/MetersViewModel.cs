/*
 * Lists the meters of the currently selected realty and tracks whether that list is empty. When
 * the base class reports a realty change, LoadAsync clears Meters, fetches the meters for the
 * realty's id and adds them one by one, then updates IsEmpty. A DataTemplateSelector subclass is
 * declared alongside; its overrides call the base class, and OnSelectTemplate returns null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.WebWork;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class MetersViewModel : CommonRealtyViewModel
    {
        public ObservableCollection<MeterInfo> Meters { get; set; } = new ObservableCollection<MeterInfo>();

        private bool _isEmpty;

        /// <summary>
        /// Verns TRUE jā saraksts ir tukšs
        /// </summary>
        public bool IsEmpty
        {
            get => _isEmpty;
            set { _isEmpty = value; OnPropertyChanged(nameof(IsEmpty)); }
        }

        public MetersViewModel()
        {
            Meters = Meters ?? new ObservableCollection<MeterInfo>();
        }

        /// <summary>
        /// Being async void, the caller cannot wait for the load; LoadAsync catches and logs its
        /// own exceptions.
        /// </summary>
        public override async void OnRealtyChanged(Models.Realty newRealty)
        {
            await LoadAsync();
        }

        public async Task LoadAsync()
        {
            // A realty change while a load is running does not start another load.
            if (IsBusy) { return; }
            IsBusy = true;
            try
            {
                Meters.Clear();
                // With no selected realty a null id is sent; any exception from the call is logged
                // through App.RegisterException.
                var items = await MetersWebWork.GetMetersByRealty(this.SelectedRealty?.Id, false, null);
                items.ForEach(each =>
                {
                    Meters.Add(each);
                });
                OnPropertyChanged(nameof(Meters));
                // Computed after the refill, so it is true when the service returned no meters; if
                // the call throws, Meters stays cleared and IsEmpty keeps its previous value.
                IsEmpty = Meters.Count <= 0;
                OnPropertyChanged(nameof(IsEmpty));
            }
            catch (Exception exception) { App.RegisterException(exception); }
            finally { IsBusy = false; }
        }
    }

    public class MeterListDataTemplateSelector : DataTemplateSelector
    {
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return base.ToString();
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return null;
        }
    }
}
