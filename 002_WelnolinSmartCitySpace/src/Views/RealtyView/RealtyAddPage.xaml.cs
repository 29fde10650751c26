/*
 * Lets the user pick an address from server suggestions, enter an apartment number and an account
 * number, and submit them to link that property to the account. Typing in the address box clears
 * any chosen address and fetches new suggestions, and picking a suggestion stores it. Each entry's
 * trimmed text is stored as the user types. After every one of these changes, CheckSubmitEnabled
 * recomputes whether the submit button is enabled. Submitting sends the stored values; on success
 * it refreshes the bound view model, sets a flag on the shell and pops the page.
 */
using dotMorten.Xamarin.Forms;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.WebWork;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.RealtyView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RealtyAddPage : ContentPage
    {
        public RealtyAddPage()
        {
            InitializeComponent();
        }

        private async void AddressAutoSuggestBox_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            if (!(sender is AutoSuggestBox)) { return; }

            // Only typed text resets the address, so setting the box text when a suggestion is
            // chosen keeps that choice.
            if (e.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
            {
                AutoSuggestBox sbox = (AutoSuggestBox)sender;
                // Any edit drops the previously chosen address, and submit stays disabled until a
                // suggestion is picked again.
                RealtyStreet = null;
                CheckSubmitEnabled();
                if (string.IsNullOrWhiteSpace(sbox?.Text)) { return; }

                List<SuitableAddressDto> suitableAddressDtos = await DependencyService.Get<IRealtyWebWork>().GetSuitableAddress(sbox.Text, null);
                // The fetched DTOs become the dropdown items, which is why SuggestionChosen casts
                // the selected item back to SuitableAddressDto.
                sbox.ItemsSource = suitableAddressDtos;
            }
        }

        public List<string> GetRandomList(string query)
        {
            List<string> strings = new List<string>();
            for (int count = query?.Length ?? 0, i = 0; i < count; i++)
            {
                strings.Add(General.Rnd.Next(1, 100).ToString());
            }
            return strings;
        }

        private void AddressAutoSuggestBox_QuerySubmitted(object sender, AutoSuggestBoxQuerySubmittedEventArgs e)
        {
        }

        public SuitableAddressDto RealtyStreet { get; set; }
        public string ApartementNumber { get; set; }
        public string AccountNumber { get; set; }

        private void AddressAutoSuggestBox_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            if (!(sender is AutoSuggestBox)) { return; }
            // A selected item of any other type is ignored, so the address stays unset.
            if (e?.SelectedItem == null || !(e.SelectedItem is SuitableAddressDto)) { return; }

            AutoSuggestBox auto = (AutoSuggestBox)sender;
            SuitableAddressDto addressDto = (SuitableAddressDto)e.SelectedItem;
            auto.Text = addressDto.ToString();
            RealtyStreet = addressDto;
            CheckSubmitEnabled();
        }

        private bool CheckSubmitEnabled()
        {
            // For example, with an address chosen, apartment "12" and account "   ", the account
            // is trimmed to "", so the button is disabled.
            SubmitButton.IsEnabled = RealtyStreet != null
                && !string.IsNullOrEmpty(ApartementNumber)
                && !string.IsNullOrEmpty(AccountNumber);
            return SubmitButton.IsEnabled;
        }

        private void ApartementNumberEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Trimming makes whitespace-only input count as empty in the submit check.
            ApartementNumber = e?.NewTextValue?.Trim();
            CheckSubmitEnabled();
        }

        private void AccountNumberEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            AccountNumber = e?.NewTextValue?.Trim();
            CheckSubmitEnabled();
        }

        private async void SubmitButton_Clicked(object sender, EventArgs e)
        {
            // This re-check matters when AccountNumberEntry_Completed calls this handler directly,
            // since the button's enabled state does not guard that path.
            if (!CheckSubmitEnabled()) { return; }

            try
            {
                WebWorkResult result = await DependencyService.Get<IRealtyWebWork>()
                    .AddRealtyToAccount(RealtyStreet.AddressId, ApartementNumber, AccountNumber);

                if (result.Success)
                {
                    await DisplayAlert(string.Empty, result.MessageToken, Text.Get(TT.OK, Lan.CURRENT));

                    if (BindingContext is BaseRealtyViewModel baseRealtyViewModel)
                    {
                        baseRealtyViewModel.RefreshCommand.Execute(null);
                    }

                    ((AppShell)Shell.Current).RealtyRefreshRequired = true;
                    // The shell flag is set before the page is popped.
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert(string.Empty, result.MessageToken, Text.Get(TT.OK, Lan.CURRENT));
                }
            }
            catch
            {
                // Any exception from the web call or the alerts ends here with a generic error
                // alert.
                await DisplayAlert(string.Empty, TT.ERROR.Text(), TT.OK.Text());
            }
        }

        private void ApartementNumberEntry_Completed(object sender, EventArgs e)
        {
            // Pressing return in the apartment field moves focus to the account field.
            AccountNumberEntry.Focus();
        }

        private void AccountNumberEntry_Completed(object sender, EventArgs e)
        {
            // Pressing return in the account field tries to submit, going through the same enabled
            // check.
            SubmitButton_Clicked(sender, e);
        }
    }
}
