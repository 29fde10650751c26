namespace Welnolin.SmartCitySpace.Views.Designer
{
    using System.ComponentModel;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using Welnolin.SmartCitySpace.Controls;

    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [DesignTimeVisible(false)]
    public partial class ToolbarItemPlayPage : ContentPage
    {
        public ToolbarItemPlayPage()
        {
            // InitializeComponent builds the controls declared in the paired XAML; named elements
            // stay null until it has run.
            this.InitializeComponent();
        }
    }
}
