/*
 * Backs a screen for sending meter readings for the selected realty. LoadAsync fetches that
 * realty's meters and billing-period end date through TransferMetersWebWork, fills Meters and
 * raises change notifications. PostMetersDataAsync then sends back only the meters whose entered
 * values differ from the existing ones. The realty list and selection live on the shell's
 * PropertyObjectsViewModel, so other views share them. Each call sets IsBusy and clears it in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.ViewModels.Base;
using Welnolin.SmartCitySpace.WebWork;
using Xamarin.Forms;
using static Welnolin.SmartCitySpace.Localization.Extensions;

namespace Welnolin.SmartCitySpace.Views
{
    public class TransferMetersViewModel : BaseViewModel, IRealtyViewModel
    {
        public TransferMeterValues TransferMeterValues { get; set; }

        public bool IsBillingPeriodDateSet { get; set; }

        public bool IsEmpty { get; set; }

        public string BillingPeriodString { get; set; }


        public ObservableCollection<Realty> Realties => (Shell.Current as AppShell).PropertyObjectsViewModel.Realties;
        /// <summary>
        /// The setter writes to the shell-wide view model, so the new selection is seen outside
        /// this view too.
        /// </summary>
        public Realty SelectedRealty { get => (Shell.Current as AppShell).PropertyObjectsViewModel.SelectedRealty; set { (Shell.Current as AppShell).PropertyObjectsViewModel.SelectedRealty = value; this.OnPropertyChanged(nameof(SelectedRealty)); } }
        public ObservableCollection<MeterFace> Meters { get; set; } = new ObservableCollection<MeterFace>();

        public TransferMetersViewModel()
        {
            this.Meters = Meters ?? new ObservableCollection<MeterFace>();
            IsBusy = false;
        }

        public async Task<string> PostMetersDataAsync()
        {
            try
            {
                this.IsBusy = true;
                List<MeterFace> launchingMeters = new List<MeterFace>();

                foreach (MeterFace meter in this.Meters)
                {
                    foreach (MeterScale scale in meter.Scales)
                    {
                        // A meter is sent if any of its scales changed; the break adds it once
                        // even when, say, both of its two scales changed.
                        if (scale.ExistingValue != scale.EnteringValue)
                        {
                            launchingMeters.Add(meter);
                            break;
                        }
                    }
                }

                // This stays the result when no scale changed, so no request is made.
                var strongResult = TT.NOTHING_TO_TRANSFER.T();

                if (launchingMeters.Count > 0)
                {
                    try
                    {
                        strongResult = await TransferMetersWebWork.PostMeterData(launchingMeters, this.SelectedRealty.Id, this.SelectedRealty.AccountNumber);
                    }
                    catch (Exception)
                    {
                        // Any failure of the post becomes a fixed message string instead of an
                        // exception, so the caller always gets a string.
                        strongResult = "Ошибка передачи данных";
                    }
                }

                return strongResult;
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        public async Task LoadAsync()
        {
            this.IsBusy = true;

            try
            {
                // Clearing first keeps a reload from duplicating meters; if the request then
                // fails, the list stays empty.
                this.Meters.Clear();

                var result = await TransferMetersWebWork.GetExtendedMeterValues(this.SelectedRealty.Id, this.SelectedRealty.AccountNumber);
                result.Meters.ForEach(each => { this.Meters.Add(each); });
                this.TransferMeterValues = result;

                // The end date counts as set only when it differs from default(DateTime).
                if (this.TransferMeterValues.DayPeriodEndForCurrBillingPeriod != new DateTime())
                {
                    IsBillingPeriodDateSet = true;
                    BillingPeriodString = TT.TRANSFER_VALUES_UNTIL_BILLING_PERIOD_DAY_FORMAT.F(
                            Text.GetMonthByNum(this.TransferMeterValues.DayPeriodEndForCurrBillingPeriod.Month, Lan.CURRENT, false),
                            this.TransferMeterValues.DayPeriodEndForCurrBillingPeriod.Day,
                            Text.GetMonthByNum(this.TransferMeterValues.DayPeriodEndForCurrBillingPeriod.Month, Lan.CURRENT, true)
                        );
                }

                IsEmpty = this.Meters == null || this.Meters.Count == 0;

                // These properties have plain setters, so change notifications are raised here by
                // hand.
                OnPropertyChanged(nameof(IsEmpty));
                OnPropertyChanged(nameof(BillingPeriodString));
                OnPropertyChanged(nameof(IsBillingPeriodDateSet));
            }
            catch (Exception ex)
            {
                // Errors are passed to App.RegisterException and not rethrown, so the returned
                // task still completes normally.
                App.RegisterException(ex);
            }
            finally
            {
                this.IsBusy = false;
            }
        }
    }
}
