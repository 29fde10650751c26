/*
 * Provides the shared base for the app's view models: property change notification, a busy flag
 * with an inverted twin, a busy-guarded action runner and result alerts. SetProperty stores a
 * value and raises PropertyChanged only when it differs, and OnPropertyChanged always raises
 * IsBusy and NotBusy together because both read the same isBusy field. ExecuteAction sets IsBusy
 * around a synchronous action, so a second call made while the first is running returns without
 * doing anything.
 */
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Page size that RefreshableViewModel uses for its first load and for each later page.
        /// </summary>
        protected const int Limit = 10;

        protected bool isBusy = false;

        public virtual bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        public virtual bool NotBusy
        {
            get { return !isBusy; }
            // Writing NotBusy stores the inverse, so NotBusy = true sets isBusy to false.
            set { SetProperty(ref isBusy, !value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        #region Set Values

        /// <summary>
        /// Returns false and raises nothing when the value equals the stored one under the type's
        /// default comparer; otherwise it stores the value, runs onChanged, then notifies.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            var changed = PropertyChanged;
            if (changed == null)
                return;

            // A change to either name is raised under both names, so bindings on NotBusy refresh
            // even though SetProperty is only ever handed "IsBusy" or "NotBusy".
            if (propertyName == "IsBusy" || propertyName == "NotBusy")
            {
                changed.Invoke(this, new PropertyChangedEventArgs("IsBusy"));
                changed.Invoke(this, new PropertyChangedEventArgs("NotBusy"));
            }
            else
                changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        protected void ExecuteAction(Action action, Command command)
        {
            if (IsBusy)
                return;

            IsBusy = true;

            // Lets a bound command re-query CanExecute while busy and again afterwards; the
            // finally block clears the flag even when the action throws.
            if (command != null)
                command.ChangeCanExecute();

            try
            {
                action();
            }
            finally
            {
                IsBusy = false;

                if (command != null)
                    command.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Without the loader the action runs as is, neither checking nor setting IsBusy.
        /// </summary>
        protected void ExecuteAction(Action action, bool showLoader = true)
        {
            if (!showLoader)
            {
                action();
                return;
            }
            // A null command means no CanExecute refresh is requested.
            ExecuteAction(action, null);
        }

        /// <summary>
        /// A null result shows nothing. A failure shows a localized warning through Shell.Current,
        /// and a success shows a message on the application's MainPage; both use MessageToken as
        /// the body.
        /// </summary>
        protected async Task ShowAlert(WebWorkResult result)
        {
            if (result != null && !result.Success)
            {
                await Shell.Current.DisplayAlert(TT.WARNING.Text(), result.MessageToken, TT.OK.Text(), TT.CANCEL.Text());
            }

            if (result != null && result.Success)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE, Lan.CURRENT), result.MessageToken, Text.Get(TT.CLOSE, Lan.CURRENT));
            }
        }

        private bool _isShowValidation;
        public bool IsShowValidation
        {
            get => _isShowValidation;
            // Notifies on every assignment, even when the value has not changed.
            set { _isShowValidation = value; OnPropertyChanged(nameof(IsShowValidation)); }
        }
    }
}
