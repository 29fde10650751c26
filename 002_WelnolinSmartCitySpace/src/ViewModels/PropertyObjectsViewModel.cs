/*
 * Keeps no realty state of its own. Realties and SelectedRealty read and write the
 * PropertyObjectsViewModel held by the current AppShell, so every instance shows the same shared
 * selection.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class PropertyObjectsViewModel : BaseRealtyViewModel
    {
        public PropertyObjectsViewModel()
        {
        }

        public override ObservableCollection<Realty> Realties
        {
            // Casts Shell.Current to AppShell, so it only works while the app shell is an
            // AppShell.
            get => ((AppShell)Shell.Current).PropertyObjectsViewModel.Realties;
            set
            {
                ((AppShell)Shell.Current).PropertyObjectsViewModel.Realties = value;
                OnPropertyChanged(nameof(Realties));
            }
        }

        public override Realty SelectedRealty
        {
            get => ((AppShell)Shell.Current).PropertyObjectsViewModel.SelectedRealty;
            set
            {
                ((AppShell)Shell.Current).PropertyObjectsViewModel.SelectedRealty = value;
                OnPropertyChanged(nameof(SelectedRealty));
                // Runs after the shared selection is stored, so overrides see the new realty. The
                // base implementation does nothing.
                OnRealtyChanged(value);
            }
        }

        public virtual void OnRealtyChanged(Realty newRealty)
        {
        }
    }
}
