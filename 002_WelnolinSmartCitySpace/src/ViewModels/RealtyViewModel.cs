/*
 * Keeps the user's list of realties, the selected one, and the status flags a page binds to while
 * they load. LoadRealties fetches the list for the current user and selects the first entry. It
 * sets the flags in its finally block, so they match the outcome even after an error. Setting
 * SelectedRealty calls OnRealtyChanged, the hook subclasses use to reload their own data.
 * CommonRealtyViewModel reads and writes the list and selection of the shell's
 * PropertyObjectsViewModel instead of its own fields, so all of its instances see the same
 * realties.
 */
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class BaseRealtyViewModel : BaseViewModel, ViewModels.Base.IRealtyViewModel
    {
        private ObservableCollection<Models.Realty> realties = new ObservableCollection<Models.Realty>();
        private Models.Realty selectedRealty;
        /// <summary>
        /// Both flags start true, so a page shows its waiting state before the first load finishes.
        /// </summary>
        private bool waitingForRealty = true;
        private bool isRefreshing = true;
        private bool someRealtyLoaded = false;
        private bool emptyRealtyLoaded = false;
        private bool realtyLoadError = false;
        private bool isBusyWithRealty = false;

        public Xamarin.Forms.Command RefreshCommand { get; private set; }

        public BaseRealtyViewModel()
        {
            RefreshCommand = new Xamarin.Forms.Command(async () => await LoadRealties(true));
        }

        public bool WaitingForRealty
        {
            get
            {
                return waitingForRealty;
            }
            set
            {
                waitingForRealty = value;
                OnPropertyChanged(nameof(WaitingForRealty));
            }
        }

        public bool IsRefreshing
        {
            get
            {
                return isRefreshing;
            }
            set
            {
                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        public bool SomeRealtyLoaded
        {
            get
            {
                return someRealtyLoaded;
            }
            set
            {
                someRealtyLoaded = value;
                OnPropertyChanged(nameof(SomeRealtyLoaded));
            }
        }

        public bool EmptyRealtyLoaded
        {
            get
            {
                return emptyRealtyLoaded;
            }
            set
            {
                emptyRealtyLoaded = value;
                OnPropertyChanged(nameof(EmptyRealtyLoaded));
            }
        }

        public bool RealtyLoadError
        {
            get
            {
                return realtyLoadError;
            }
            set
            {
                realtyLoadError = value;
                OnPropertyChanged(nameof(RealtyLoadError));
            }
        }

        public bool IsBusyWithRealty
        {
            get
            {
                return isBusyWithRealty;
            }
            set
            {
                isBusyWithRealty = value;
                OnPropertyChanged(nameof(IsBusyWithRealty));
            }
        }

        public virtual ObservableCollection<Models.Realty> Realties
        {
            get
            {
                return realties;
            }
            set
            {
                realties = value;
                OnPropertyChanged(nameof(Realties));
            }
        }

        public virtual Models.Realty SelectedRealty
        {
            get
            {
                return selectedRealty;
            }
            set
            {
                selectedRealty = value;
                OnPropertyChanged(nameof(SelectedRealty));
                // Runs after the change notification on every assignment, including null and a
                // repeat of the same realty.
                OnRealtyChanged(value);
            }
        }

        public virtual void OnRealtyChanged(Models.Realty newRealty)
        {

        }
        public async Task LoadRealties(bool forceRefresh = false)
        {

            // A call made while a load is running returns at once without touching any flag.
            if (IsBusyWithRealty)
                return;
            IsBusyWithRealty = true;
            try
            {
                string userId = AccountManager.CurrentUserId;
                // A missing user id goes through the catch block and ends as a load error.
                if (userId == null)
                    throw new System.Exception("unauthorized");

                RealtyLoadError = false;
                // Only a forced refresh fetches; a plain call just re-announces Realties and
                // recomputes the flags in finally.
                if (forceRefresh)
                {
                    WaitingForRealty = true;
                    EmptyRealtyLoaded = false;
                    SomeRealtyLoaded = false;
                    var data = await App.Realties.GetRealtiesByUser(userId, forceRefresh);
                    if (data.Count > 0)
                    {
                        // Replaces the collection and selects its first entry, which runs
                        // OnRealtyChanged in subclasses.
                        Realties = new ObservableCollection<Models.Realty>(data);
                        SelectedRealty = Realties.FirstOrDefault();
                    }
                    else
                    {
                        // An empty result clears the list but keeps the previous selection.
                        Realties.Clear();
                    }
                }
                OnPropertyChanged(nameof(Realties));
            }
            catch (Exception ex)
            {
                App.RegisterException(ex);
                RealtyLoadError = true;
            }
            finally
            {
                IsRefreshing = false;
                IsBusyWithRealty = false;
                WaitingForRealty = false;

                // An error leaves both flags false. Otherwise three realties give SomeRealtyLoaded
                // true and EmptyRealtyLoaded false, and none gives the reverse.
                if (RealtyLoadError)
                {
                    EmptyRealtyLoaded = false;
                    SomeRealtyLoaded = false;
                }
                else
                {
                    EmptyRealtyLoaded = Realties.Count <= 0;
                    SomeRealtyLoaded = !EmptyRealtyLoaded;
                }
            }
        }
        /// <summary>
        /// Removes the realty locally and then recomputes the flags without refetching; if a load
        /// is already running, the guard skips that step. Being async void, callers cannot await
        /// it.
        /// </summary>
        public async void RemoveRealty(Models.Realty r)
        {
            Realties.Remove(r);
            await LoadRealties();
        }
    }
    /// <summary>
    /// Adds nothing to the base, so its list and selection stay in its own fields.
    /// </summary>
    public class RealtyViewModel : BaseRealtyViewModel, ViewModels.Base.IRealtyViewModel
    {
        public RealtyViewModel() : base()
        {

        }
    }
    public class CommonRealtyViewModel : BaseRealtyViewModel, ViewModels.Base.IRealtyViewModel
    {
        /// <summary>
        /// Assigning Realties here replaces the contents of the shared list held by the shell's
        /// view model.
        /// </summary>
        public override ObservableCollection<Models.Realty> Realties
        {
            // Reads straight from the shell, so the cast throws unless Shell.Current is an
            // AppShell.
            get => ((AppShell)Xamarin.Forms.Shell.Current).PropertyObjectsViewModel.Realties;
            set
            {
                var shared = ((AppShell)Xamarin.Forms.Shell.Current).PropertyObjectsViewModel.Realties;
                // Copies the items into the shared collection so that bindings to it stay valid.
                // Assigning the shared list itself is skipped, because clearing it would also
                // empty the source being copied. A null value leaves the shared list empty.
                if (!ReferenceEquals(shared, value))
                {
                    shared.Clear();
                    if (value != null)
                        foreach (var r in value)
                            shared.Add(r);
                }
                OnPropertyChanged(nameof(Realties));
            }
        }
        public override Models.Realty SelectedRealty
        {
            get => ((AppShell)Xamarin.Forms.Shell.Current).PropertyObjectsViewModel.SelectedRealty;
            set
            {
                ((AppShell)Xamarin.Forms.Shell.Current).PropertyObjectsViewModel.SelectedRealty = value;
                // The selection lives in the shell view model; this instance then raises its own
                // notification and runs its hook.
                OnPropertyChanged(nameof(SelectedRealty));
                OnRealtyChanged(value);
            }
        }
        public CommonRealtyViewModel() : base()
        {
        }
    }
}
