/*
 * Lists realties through a RealtyViewModel that the page creates the first time it appears or
 * refreshes, and uses as its binding context. The list is reloaded on every appearance. The add
 * button opens RealtyAddPage on the same view model. The remove button asks for confirmation,
 * calls the realty web service, reloads the list and flags the shell that realties changed.
 */
using System;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.WebWork;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.RealtyView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RealtyListPage : ContentPage, IRefreshableView
    {
        /// <summary>
        /// Assigned together with BindingContext in LoadIfEmpty and Refresh; the buttons and the
        /// reloads all use this same instance.
        /// </summary>
        RealtyViewModel viewModel;

        public RealtyListPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Called on every appearance, and LoadIfEmpty reloads even when the list is filled, so
            // returning to the page always re-reads realties.
            LoadIfEmpty();
        }

        public async void LoadIfEmpty()
        {
            if (BindingContext == null)
            {
                viewModel = new RealtyViewModel();
                BindingContext = viewModel;
            }

            await viewModel.LoadRealties(true);
        }

        public async void Refresh()
        {
            if (BindingContext == null)
            {
                viewModel = new RealtyViewModel();
                BindingContext = viewModel;
            }

            await viewModel.LoadRealties(true);
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            var page = new RealtyAddPage();
            // Passes this page's view model rather than creating a new one.
            page.BindingContext = viewModel;
            await Navigation.PushAsync(page);
        }

        async void Button_Clicked_1(object sender, EventArgs e)
        {
            // The clicked button's binding context must be a Realty; any other sender or context
            // makes the click do nothing.
            if (!(sender is Xamarin.Forms.View view) || !(view.BindingContext is Realty realty))
            {
                return;
            }

            try
            {
                // DisplayAlert returns true only for the YES button, so Cancel leaves the realty
                // as it is.
                if (await DisplayAlert(string.Empty, string.Format(TT.SURE_TO_REMOVE_REALTY_FORMAT.Text(), realty.Address), TT.YES.Text(), TT.CANCEL.Text()))
                {
                    // The server's message is shown as is; the list is then read again, so a realty
                    // the server refused to remove stays; any exception lands in the generic error alert.
                    var mes = await DependencyService.Get<IRealtyWebWork>().RemoveRealtyFromAccount(realty.Id);
                    await DisplayAlert(string.Empty, mes, TT.OK.Text());

                    await viewModel.LoadRealties(true);

                    ((AppShell)Shell.Current).RealtyRefreshRequired = true;
                }
            }
            catch
            {
                // Covers failures from the confirmation, the removal call and the reload alike,
                // with one generic error message.
                await DisplayAlert(string.Empty, TT.ERROR.Text(), TT.OK.Text());
            }
        }
    }
}
