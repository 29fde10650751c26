/*
 * Shows a table of meters: the page binds to a view model whose Meters collection is filled once
 * at construction from MetersWebWork.MockExample2().
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.WebWork;

using System.Collections.ObjectModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MetersTablePage : ContentPage
	{
        public MetersTableVModel viewModel;
		public MetersTablePage ()
		{
			InitializeComponent();
            // The same instance is kept in the viewModel field and set as BindingContext, so the
            // XAML bindings and code-behind share one view model.
            BindingContext = viewModel = new MetersTableVModel();
        }
	}
    public class MetersTableVModel : BaseViewModel
    {
        public ObservableCollection<MeterInfo> Meters
        {
            get;
            set;
        }

        public MetersTableVModel()
        {
            // The collection copies the returned items once, so later edits to Meters, not to the
            // source, update bound views.
            Meters = new ObservableCollection<MeterInfo>(
                MetersWebWork.MockExample2()
            );
        }
    }
}
