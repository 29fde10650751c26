/*
 * Shakes the PIN control side to side when a PinCodeViewModel sends a "PIN_WRONG" message, with
 * each swing smaller than the last, then puts the control back in place.
 */
using System;
using Welnolin.SmartCitySpace.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.UserView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterPinCodePage : ContentPage
    {
        public EnterPinCodePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler runs only for messages whose sender is a PinCodeViewModel.
            MessagingCenter.Subscribe(this, "PIN_WRONG", async (PinCodeViewModel sender) =>
            {
                // Each swing lasts 50 ms, so the six swings take about 300 ms.
                var t = 50u;
                await pinControl.TranslateTo(-15, 0, t, null);
                await pinControl.TranslateTo(15, 0, t, null);
                await pinControl.TranslateTo(-10, 0, t, null);
                await pinControl.TranslateTo(10, 0, t, null);
                await pinControl.TranslateTo(-5, 0, t, null);
                await pinControl.TranslateTo(5, 0, t, null);
                // The last swing leaves the control at +5, so this puts it back where it started.
                pinControl.TranslationX = 0;
            });
        }
    }
}
