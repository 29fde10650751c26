using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    public partial class BillsPaymentsPage : ContentPage
    {
        public BillsPaymentsPage()
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so this value replaces the Title the XAML sets.
            Title = Localization.Resources.Payments;
        }
    }
}
