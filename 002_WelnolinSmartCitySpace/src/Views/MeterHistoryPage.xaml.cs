using Welnolin.SmartCitySpace.ViewModels;
using Microcharts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Utils;
using Welnolin.SmartCitySpace.Services;
using Welnolin.Central.SmartCitySpace.Data;
using SkiaSharp;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeterHistoryPage : ContentPage
    {
        public MeterHistoryPage()
        {
            InitializeComponent();




            chartView.BackgroundColor = Color.Red;



        }

        private void BillsTabHeader_Toggled(object sender, ToggledEventArgs e)
        {
            // Clearing the other headers below raises their Toggled with false, so returning here
            // stops that from hiding the tab just shown or starting a loop.
            if (e.Value == false)
            {
                return;
            }
            // Visibility is set before the headers so the chosen tab is already shown when the
            // other headers' handlers run.
            paymentsTab.IsVisible = false;
            infoTab.IsVisible = false;
            billsTab.IsVisible = true;

            // Only one header stays toggled, so the headers act as a single choice even though
            // each one is a separate switch.
            billsTabHeader.IsToggled = true;
            paymentsTabHeader.IsToggled = false;
            infoTabHeader.IsToggled = false;
        }

        private void PaymentsTabHeader_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value == false)
            {
                return;
            }
            billsTab.IsVisible = false;
            infoTab.IsVisible = false;
            paymentsTab.IsVisible = true;

            billsTabHeader.IsToggled = false;
            paymentsTabHeader.IsToggled = true;
            infoTabHeader.IsToggled = false;
        }

        private void infoTabHeader_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value == false)
            {
                return;
            }

            billsTab.IsVisible = false;
            paymentsTab.IsVisible = false;
            infoTab.IsVisible = true;

            billsTabHeader.IsToggled = false;
            paymentsTabHeader.IsToggled = false;
            infoTabHeader.IsToggled = true;
        }
    }
}
