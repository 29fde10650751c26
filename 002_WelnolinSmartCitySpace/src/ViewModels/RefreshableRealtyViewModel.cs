/*
 * Gives list view models a realty selection shared through the app shell's
 * PropertyObjectsViewModel, so every view model built on it sees the same Realties and
 * SelectedRealty. Shell.Current must be an AppShell, or the cast throws.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels.Base;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public abstract class RefreshableRealtyViewModel<T> : RefreshableViewModel<T>, IRealtyViewModel
    {
        public RefreshableRealtyViewModel() : base() { }

        public ObservableCollection<Realty> Realties => ((AppShell)Shell.Current).PropertyObjectsViewModel.Realties;

        public Realty SelectedRealty
        {
            get
            {
                return ((AppShell)Shell.Current).PropertyObjectsViewModel.SelectedRealty;
            }
            set
            {
                ((AppShell)Shell.Current).PropertyObjectsViewModel.SelectedRealty = value;
                OnPropertyChanged(nameof(SelectedRealty));

                // Runs on every assignment, even when the same realty is set again, so overrides
                // reload each time.
                OnRealtyChanged(value);
            }
        }

        public virtual void OnRealtyChanged(Realty newRealty)
        {

        }

    }
}
