/*
 * Loads up to 24 history records for one meter, picked by index from Meters, and turns them into a
 * bar chart. Setting SelectedMeterIndex finds the meter, raises change notifications and starts
 * LoadAsync. LoadAsync refills MeterHistories from the web service, then raises notifications for
 * the chart and width so bound views read them again. Chart is rebuilt from MeterHistories on each
 * read, with one or two bars per record depending on how many tariff values the meter has. IsBusy
 * from the base class stops a second load from starting while one is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork;
using SkiaSharp;
using Xamarin.Forms;
using Microcharts;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class MeterHistoryViewModel : BaseViewModel
    {
        /// <summary>
        /// Page size for each history request, always asked with offset 0, so only the first 24
        /// records the service returns are shown.
        /// </summary>
        protected const int Limit = 24;
        private int selectedMeterIndex;

        public int SelectedMeterIndex
        {
            get => selectedMeterIndex;
            set
            {
                selectedMeterIndex = value;
                OnPropertyChanged(nameof(SelectedMeterIndex));
                // ElementAtOrDefault gives null for an index out of range, such as -1 or past the
                // end, and the null-conditional gives null while Meters is null; LoadAsync then
                // returns without clearing, so the old history stays shown.
                SelectedMeter = Meters?.ElementAtOrDefault(selectedMeterIndex);
                OnPropertyChanged(nameof(SelectedMeter));
                // Starts a reload of the chosen meter's history; the setter returns without
                // waiting for it, and LoadAsync catches its own exceptions.
                LoadAsync();
            }
        }
        public Realty Realty { get; set; }
        public MeterInfo SelectedMeter { get; set; }
        public ObservableCollection<MeterInfo> Meters { get;  set; } = new ObservableCollection<MeterInfo>();
        public ObservableCollection<MeterHistory> MeterHistories { get; set; } = new ObservableCollection<MeterHistory>();

        /// <summary>
        /// Resolved once, when the view model is created, through the Xamarin.Forms
        /// DependencyService.
        /// </summary>
        private IMeterHistoryWebWork WebWork = DependencyService.Get<IMeterHistoryWebWork>();

        public MeterHistoryViewModel()
        {
        }

        public async Task LoadAsync()
        {
            if (SelectedMeter == null) { return; }
            // A selection change made while a load is running does not start a second load.
            if (IsBusy) { return; }
            IsBusy = true;
            try
            {
                // Cleared before the request, so the list is empty while waiting and stays empty
                // if the call throws.
                MeterHistories.Clear();
                var items = await WebWork.GetMeterHistoryAsync(SelectedMeter?.Id, 0, Limit);
                items.ForEach(each => { MeterHistories.Add(each); });
                OnPropertyChanged(nameof(MeterHistories));
                // Chart and CalcWidthRequest are computed on read, so these notifications are what
                // make bound views pick up the new data.
                OnPropertyChanged(nameof(Chart));
                OnPropertyChanged("Chart2");
                OnPropertyChanged(nameof(CalcWidthRequest));
            }
            catch (Exception exception) { App.RegisterException(exception); }
            finally { IsBusy = false; }
        }

        public int TariffCount
        {
            // Number of tariff values the selected meter reports, or 0 with no meter; the setter
            // stores nothing and only raises a change notification.
            get => SelectedMeter?.ActiveValuesNumber ?? 0;
            set => OnPropertyChanged(nameof(TariffCount));
        }

        public BarChart Chart
        {
            get 
            {
                var entries = new List<ChartEntry>();

                // если по прибору приходит 2 тарифа, то нужно добавить названия тарифов в списке.
                var showTariffValue = SelectedMeter?.ActiveValuesNumber > 1;

                // Reverse walks MeterHistories from its last item to its first, so the bars appear
                // in the opposite order to the collection.
                foreach (var each in MeterHistories.Reverse()) 
                {
                    // With no meter or ActiveValuesNumber 0 neither branch runs and the chart is
                    // empty; with 2, each record adds two adjacent bars, T1 then T2, both labeled
                    // with the send date.
                    if (SelectedMeter?.ActiveValuesNumber >= 1) 
                    {
                        var entry = new ChartEntry((float)each.ConsumptionValue1)
                        {
                            Label = (showTariffValue ? "T1: " : "") + each.SendDateStr,
                            ValueLabel = each.ConsumptionValue1.ToString() + " " + each.MeteringUnit1Str,
                            Color = SKColor.Parse(each.ItemColor)
                        };
                        entries.Add(entry);
                    }

                    if (SelectedMeter?.ActiveValuesNumber >= 2) 
                    {
                        var entry = new ChartEntry((float)each.ConsumptionValue2)
                        {
                            Label = (showTariffValue ? "T2: " : "") + each.SendDateStr,
                            ValueLabel = each.ConsumptionValue2.ToString() + " " + each.MeteringUnit1Str,
                            Color = SKColor.Parse(each.SecondaryItemColor)
                        };
                        entries.Add(entry);
                    }
                }
                // A new chart object is built on every read; its background is the app's
                // BackgroundColor resource converted to a hex string.
                return new BarChart 
                {
                    Entries = entries,
                    LabelTextSize = 32f,
                    BackgroundColor = SKColor.Parse(General.GetHexString(((Color)Application.Current.Resources["BackgroundColor"])))
                };
            }
        }

        /// <summary>
        /// Width grows at 40 units per bar, for example 24 records with 2 tariffs give 24 * 40 * 2
        /// = 1920, and TariffCount 0 gives 0.
        /// </summary>
        public double CalcWidthRequest => MeterHistories.Count * 40 * TariffCount;
        /// <summary>
        /// Half the height of the current main page, read again each time the property is read.
        /// </summary>
        public double CalcHeightRequest => Application.Current.MainPage.Height / 2;
    }
}
