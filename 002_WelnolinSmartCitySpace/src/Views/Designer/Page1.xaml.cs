/*
 * Code-behind for a XAML page that runs HSVControl's RenderCommand when the page is built, each
 * time it appears, and on a button click.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Designer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class Page1 : ContentPage
    {
        public Page1()
        {
            InitializeComponent();
            // The null-conditional calls skip the render instead of throwing if the control or its
            // command is null right after InitializeComponent.
            HSVControl?.RenderCommand?.Execute(null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Unguarded here, so a null control or command throws.
            HSVControl.RenderCommand.Execute(null);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            HSVControl.RenderCommand.Execute(null);
        }
    }
}
