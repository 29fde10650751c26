/*
 * Code-behind for the settings page: it binds a SettingsViewModel, reloads it on each appearance,
 * and runs a language picker and a PIN switch. Confirming a language stores the locale, saves
 * settings and restarts the app. Turning the switch off clears the stored PIN after confirmation.
 * Turning it on opens a modal PIN page and saves the PIN once a PIN_ENTER_OK message arrives.
 */
using System;
using System.Collections.Generic;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.Views.UserView;
using Xamarin.Forms.Xaml;
using Extensions = Welnolin.SmartCitySpace.Localization.Extensions;
using Forms = Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : Forms.ContentPage
    {
        public string ShowName { get; set; }
        private SettingsViewModel settingsViewModel = null;
        /// <summary>
        /// Picker positions map to this array's order, so index 0 is English and index 1 is
        /// Russian.
        /// </summary>
        private readonly Lan[] SupportedLanguages = new[] {Lan.EN, Lan.RU};
        private readonly Dictionary<int, Lan> Languages = new Dictionary<int, Lan>();
        private readonly List<string> LanguagesList = new List<string>();
        
        public SettingsPage()
        {
            InitializeComponent();
            settingsViewModel = new SettingsViewModel();
            this.BindingContext = settingsViewModel;
            
            InitLanguagePicker();
            // This handler is attached after the page's BindingContext is set, so the
            // constructor's assignment does not rebuild the picker.
            LanguagePicker.BindingContextChanged += LanguagePicker_BindingContextChanged;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            settingsViewModel.Load();
        }

        void InitLanguagePicker()
        {
            var index = 0;
            for (var i = 0; i < SupportedLanguages.Length; i++)
            {
                // This selects the entry for the current locale, for example RU gives index 1. If
                // no locale matches, the index stays 0.
                if (Text.Locale == SupportedLanguages[i])
                {
                    index = i;
                }
                Languages[i] = SupportedLanguages[i];    
                LanguagesList.Add(SupportedLanguages[i].NativeName());
            }

            LanguagePicker.ItemsSource = LanguagesList;
            LanguagePicker.SelectedIndex = index;
            // This handler is attached after SelectedIndex is set, so the initial selection does
            // not prompt for a language change.
            LanguagePicker.SelectedIndexChanged += LanguagePicker_SelectedIndexChanged;
        }

        private void LanguagePicker_BindingContextChanged(object sender, EventArgs e)
        {
            InitLanguagePicker();
        }

        private async void LanguagePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so the handler does nothing in that
            // case.
            if (LanguagePicker.SelectedIndex >= 0 && Languages.TryGetValue(LanguagePicker.SelectedIndex, out var lang))
            {
                if (await DisplayAlert(Extensions.Text(TT.WARNING), string.Format(Extensions.Text(TT.CHANGE_LANGUAGE_CONFIRM), lang.NativeName()), Extensions.Text(TT.YES), Extensions.Text(TT.NO)))
                {
                    // The locale is saved before the restart so the new app instance starts in the
                    // chosen language. Authentication is then restored for that instance.
                    Text.Locale = lang;
                    await SettingsManager.SaveSettings();
                    App.Restart();
                    await AppShell.RestoreAuth();
                }
            }
        }

        private async void Switch_Toggled(object sender, Forms.ToggledEventArgs e)
        {
            // Only a switch-off while a PIN is active asks for confirmation. If the user declines,
            // the switch is set back on, which fires Toggled again with Value true. Because
            // PinCodeActive is still true, the branch below does not run.
            if (e.Value == false && SettingsManager.UserSettings.PinCodeActive)
            {
                var answer = await DisplayAlert("Подтверждение", "PIN код будет удален. Вы действительно хотите продолжить?", "Да", "Нет");
                if (answer)
                {
                    SettingsManager.UserSettings.PinCodeActive = false;
                    SettingsManager.UserSettings.UserPinCode = null;
                    await SettingsManager.SaveSettings();
                }
                else
                {
                    ((Forms.Switch)sender).IsToggled = true;
                }
            }
            if (e.Value && !SettingsManager.UserSettings.PinCodeActive)
            {
                // The subscription is made before the modal page is pushed, so a successful PIN
                // entry on that page is received here.
                Forms.MessagingCenter.Subscribe<PinCodeEnterViewModel>(this, "PIN_ENTER_OK", async (sender1) =>
                {        
                    SettingsManager.UserSettings.UserPinCode = sender1.PinCode;
                    SettingsManager.UserSettings.PinCodeActive = true;
                    await SettingsManager.SaveSettings();
                });
                var enterPinCodePage = new EnterPinCodePage();
                var pinViewModel = new PinCodeEnterViewModel
                {
                    Title = "PIN",
                };
                enterPinCodePage.BindingContext = pinViewModel;
                await this.Navigation.PushModalAsync(enterPinCodePage);
            }
            
        }

        private void Switch_Toggled1(object sender, Forms.ToggledEventArgs e)
        {
        }
    }
}
