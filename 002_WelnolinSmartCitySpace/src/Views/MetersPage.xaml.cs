/*
 * Drives a page over a MetersViewModel: once such a view model arrives as the binding context,
 * through the change event or on first appearance, it is loaded and a tappable MeterItem is built
 * for each meter. Tapping an item opens a MeterHistoryPage for that meter, and a flag blocks
 * further taps until that navigation finishes.
 */
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.Views.Meters;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MetersPage : ContentPage
    {
        public MetersViewModel ViewModel { get; set; }

        /// <summary>
        /// Set once a MetersViewModel has been accepted, so OnAppearing does not start a second
        /// load.
        /// </summary>
        bool BindingContextInitializd;

        public MetersPage()
        {
            InitializeComponent();
            BindingContextChanged += MetersPage_BindingContextChanged;
        }

        private async void MetersPage_BindingContextChanged(object sender, EventArgs e)
        {
            // Any other binding context, including null, leaves the page and the flag untouched.
            if (!(BindingContext is MetersViewModel viewModel))
                return;

            ViewModel = viewModel;
            BindingContextInitializd = true;

            await Refresh();
        }

        public async Task Refresh()
        {
            await ViewModel?.LoadAsync();

            foreach (var m in ViewModel.Meters)
            {
                var mc = new Meters.MeterItem();
                mc.ScaleTextColor1 = Color.FromHex("#444");
                mc.ScaleTextColor2 = Color.FromHex("#000");
                mc.ScaleTextColor3 = Color.FromHex("#888");
                // Each item binds to its own meter, which the tap handler reads back to know which
                // meter was tapped.
                mc.BindingContext = m;

                var tapGestureRecognizer = new TapGestureRecognizer()
                {
                    NumberOfTapsRequired = 1
                };
                tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
                mc.GestureRecognizers.Add(tapGestureRecognizer);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Covers a binding context already in place before the constructor subscribed; the
            // handler reads BindingContext itself, so the null arguments are never used.
            if (!BindingContextInitializd)
                MetersPage_BindingContextChanged(null, null);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
        }

        bool IsItemTapped { get; set; }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Ignores taps while an earlier tap is still loading history or navigating, so a quick
            // double tap pushes one page.
            if (IsItemTapped)
                return;

            IsItemTapped = true;

            if (sender is MeterItem)
            {
                if ((sender as MeterItem).BindingContext is MeterInfo meter)
                {

                    // SelectedMeterIndex is the tapped meter's position in ViewModel.Meters;
                    // IndexOf gives -1 if it is absent.
                    var meterHistoryViewModel = new MeterHistoryViewModel()
                    {
                        Meters = ViewModel.Meters,
                        SelectedMeter = meter,
                        SelectedMeterIndex = ViewModel.Meters.IndexOf(meter),
                        Realty = ViewModel.SelectedRealty
                    };

                    await meterHistoryViewModel.LoadAsync();

                    var meterHistoryPage = new MeterHistoryPage();
                    meterHistoryPage.BindingContext = meterHistoryViewModel;
                    meterHistoryPage.Title = ViewModel.SelectedRealty.Address;

                    await Navigation.PushAsync(meterHistoryPage);
                }
            }


            // Reached after PushAsync completes or when the sender is not a MeterItem bound to a
            // MeterInfo, re-enabling taps.
            IsItemTapped = false;
        }
    }
}
