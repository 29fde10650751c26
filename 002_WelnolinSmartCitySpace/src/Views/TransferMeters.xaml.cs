/*
 * Code-behind for a page where readings for several meters are entered and sent. Once the page's
 * binding context becomes a TransferMetersViewModel with a selected realty, it loads the meters
 * and builds one MeterEntry per meter into a stack layout. The same entries are kept in
 * MeterEntryList so the send action can check them. Sending first checks every changed entry and
 * scrolls to the entry with the deciding status. Depending on that status it posts the data, asks
 * for confirmation, or refuses. Toolbar items for the torch and for sending are rebuilt each time
 * the page appears.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Microsoft.AppCenter.Analytics;

using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Views.Meters;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferMeters : ContentPage
    {
        /// <summary>
        /// Kept in the same order as the children of MetersStackLayout; both are cleared and
        /// refilled together whenever the meters are reloaded.
        /// </summary>
        private readonly List<MeterEntry> MeterEntryList = new List<MeterEntry>();

        private TransferMetersViewModel viewModel;
        /// <summary>
        /// Assigning this also sets BindingContext, which runs TransferMeters_BindingContextChanged
        /// only once OnAppearing has subscribed that handler.
        /// </summary>
        public TransferMetersViewModel ViewModel
        {
            get => viewModel;
            set 
            {
                this.viewModel = value;
                this.BindingContext = viewModel;
            }
        }
        public Command TorchToggleCommand { get; set; }
        public Command TransferCommand { get; set; }

        private ToolbarItem FlashlightBarItem;
        private ToolbarItem TransferBarItem;
        
        /// <summary>
        /// Tracks whether the flashlight was last switched on, so OnDisappearing can switch it off.
        /// </summary>
        private bool TorchActive;
        /// <summary>
        /// Only the Source of these Image instances is used, as toolbar icons; the two differ only
        /// in colour.
        /// </summary>
        private readonly Image FlashlightOffImage = new Image() { Source = new FontImageSource() { Glyph = "\uf8b8", FontFamily = (string)(Application.Current.Resources["FontAwesomeSolid"] as OnPlatform<string>), Color = Color.White }, BackgroundColor = Color.White };
        private readonly Image FlashlightOnImage = new Image() { Source = new FontImageSource() { Glyph = "\uf8b8", FontFamily = (string)(Application.Current.Resources["FontAwesomeSolid"] as OnPlatform<string>), Color = Color.OrangeRed }, BackgroundColor = Color.OrangeRed };
        private readonly ImageSource SendImageSource = new FontImageSource { Glyph = "\uf1d8", FontFamily = (string)(Application.Current.Resources["FontAwesomeSolid"] as OnPlatform<string>), Size = 24 };

        /// <summary>
        /// The commands are created here, before OnAppearing builds the toolbar items that
        /// reference them.
        /// </summary>
        public TransferMeters()
        {
            InitializeComponent();
            logToLabel("InitializeComponent");

            // Routes the toolbar send action through the same handler as a button click; the
            // sender and event arguments are not read there.
            TransferCommand = new Command(() => Button_Clicked(null, null));
            TorchToggleCommand = new Command(async () => await TorchToggle());
            logToLabel("TransferCommand");
        }

        /// <summary>
        /// Clearing first keeps the toolbar at exactly these two items however often the page
        /// appears.
        /// </summary>
        private void ResetBarItems()
        {
            this.ToolbarItems.Clear();
            this.ToolbarItems.Add(FlashlightBarItem);
            this.ToolbarItems.Add(TransferBarItem);
        }

        /// <summary>
        /// Flips TorchActive and switches the device flashlight to match, updating the toolbar icon
        /// first. Any exception is passed to App.RegisterException rather than thrown to the
        /// command.
        /// </summary>
        private async Task TorchToggle()
        {
            try
            {
                if (TorchActive)
                {
                    FlashlightBarItem.IconImageSource = FlashlightOnImage.Source;
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // On Android the item is removed and inserted again at index 0, keeping it
                        // first in ToolbarItems after its icon changes.
                        this.ToolbarItems.Remove(FlashlightBarItem);
                        this.ToolbarItems.Insert(0, FlashlightBarItem);
                    }
                    TorchActive = false;
                    await Flashlight.TurnOffAsync();
                }
                else
                {
                    FlashlightBarItem.IconImageSource = FlashlightOffImage.Source;
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        this.ToolbarItems.Remove(FlashlightBarItem);
                        this.ToolbarItems.Insert(0, FlashlightBarItem);
                    }
                    TorchActive = true;
                    await Flashlight.TurnOnAsync();
                    // An analytics event is sent only when the torch is switched on, not when it
                    // is switched off.
                    Analytics.TrackEvent("Torch", new Dictionary<string, string>
                    {
                        { "State", "ON" }
                    });
                }
            } 
            catch (Exception ex)
            {
                App.RegisterException(ex);
            }
        }

        /// <summary>
        /// Stops early unless the context is a view model with a selected realty. Otherwise it
        /// awaits LoadAsync and then replaces every meter entry with a fresh one for each item in
        /// viewModel.Meters.
        /// </summary>
        private async void TransferMeters_BindingContextChanged(object sender, EventArgs e)
        {
            logToLabel("TransferMeters_BindingContextChanged");

            if ( !(this.BindingContext is TransferMetersViewModel) )
            {
                logToLabel("BindingContext is not TransferMetersViewModel");
                return;
            }

            viewModel = (TransferMetersViewModel)this.BindingContext;
                      
            if (viewModel == null)
            {
                logToLabel("viewModel is null");
                return;
            }

            if (viewModel.SelectedRealty == null)
            {
                logToLabel("viewModel.SelectedRealty is null");
                return;
            }

            // Loading finishes before the layout is cleared, so the old entries stay visible while
            // the data loads.
            await (viewModel?.LoadAsync());
                        
            MetersStackLayout.Children.Clear();
            MeterEntryList.Clear();
            
            foreach (var item in viewModel.Meters)
            {
                MeterEntry entry = new MeterEntry();
                entry.BindingContext = item;
                MeterEntryList.Add(entry);
                MetersStackLayout.Children.Add(entry);
            }
            logToLabel("TransferMeters_BindingContextChanged END");
        }

        private void MetersCollectionView_ChildAdded(object sender, ElementEventArgs e)
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The toolbar items are recreated on each appearance, always starting with the
            // torch-on icon.
            FlashlightBarItem = new ToolbarItem() { Command = TorchToggleCommand, IconImageSource = FlashlightOnImage.Source };
            TransferBarItem = new ToolbarItem() { IconImageSource = SendImageSource, Command = TransferCommand };
            ResetBarItems();

            this.BindingContextChanged += TransferMeters_BindingContextChanged;
        }

        protected async override void OnDisappearing()
        {
            // Switches the flashlight off when the page is left, so it does not stay lit.
            if (TorchActive)
            {
                await TorchToggle();
            }

            base.OnDisappearing();
        }

        /// <summary>
        /// The worst result among the meters whose value changed decides the result; the first
        /// meter with that result is the scroll target.
        /// </summary>
        private async Task<MeterValueStatus> CheckValues()
        {
            logToLabel("CheckValues");
            MeterFace meterFace = null;
            MeterValueStatus meterStatus = MeterValueStatus.OK;

            // The first changed meter is always taken, because meterFace is still null. A later
            // meter replaces it only when its status is strictly less, so ties keep the earliest.
            // If no meter has changed, the result stays OK and nothing is scrolled.
            foreach (var item in MeterEntryList)
            {
                if (item.HasValueChanged())
                {
                    var status = item.CheckValues();
                    if (meterFace == null || status < meterStatus)
                    {
                        meterStatus = status;
                        meterFace = item.Model;
                    }
                }
            }

            MeterEntry scrollToMeter = null;
            // Finds the entry whose BindingContext equals the chosen model, so its position can be
            // used as the scroll target.
            foreach (var item in MeterEntryList)
            {
                if (item.BindingContext == meterFace)
                {
                    scrollToMeter = item;
                    break;
                }
            }

            if (meterFace != null && scrollToMeter != null)
            {
                await MetersScrollView.ScrollToAsync(scrollToMeter.X, scrollToMeter.Y, true);
            }

            logToLabel("CheckValues END");

            return meterStatus;
        }

        /// <summary>
        /// Runs CheckValues first, so the view scrolls to the deciding meter before any alert is
        /// shown.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            logToLabel("Button_Clicked");
            MeterValueStatus status = await CheckValues();
            logToLabel(status.ToString());
            logToLabel("IsBusy: " + ViewModel.IsBusy);
            logToLabel("SelectedRealty: " + (ViewModel.SelectedRealty == null ? "NULL" : ViewModel.SelectedRealty.AccountNumber));
            if (ViewModel.SelectedRealty != null)
            {
                // OK posts at once. Warning posts only after the user confirms in the dialog. Any
                // other status shows an alert and posts nothing.
                if (status == MeterValueStatus.OK)
                {
                    // The string returned by the post is shown to the user as the alert's message.
                    string response = await (ViewModel?.PostMetersDataAsync());
                    await DisplayAlert(String.Empty, response, Localization.TT.OK.T());
                }
                else if (status == MeterValueStatus.Warning)
                {
                    if (await DisplayAlert(string.Empty, "Показания готовы к отправке, но некоторые из введенных значений не прошли автоматическую проверку на корректность. Передать показания ?", "Передать", "Отмена"))
                    {
                        string response = await (ViewModel?.PostMetersDataAsync());
                        await DisplayAlert(String.Empty, response, Localization.TT.OK.T());
                    }
                }
                else
                {
                    await DisplayAlert(string.Empty, "Некоторые введенные значения могут быть некорректны. Пожалуйста, проверьте показания и отправьте снова", Localization.TT.OK.T());
                }
            }
            else
            {
                // Reached when no realty is selected; nothing is checked against the server or
                // posted.
                await DisplayAlert(string.Empty, "Ошибка. Квартира не выбрана, требуется перезапуск приложения", Localization.TT.OK.T());
            }


            logToLabel("Button_Clicked END");
        }

        private void carouselView_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            logToLabel("carouselView_CurrentItemChanged");
            // Reuses the binding-context handler to reload and rebuild the meter entries for the
            // current context; the null arguments are not read there.
            TransferMeters_BindingContextChanged(null, null);
        }

        private void logToLabel(string str)
        {
        }

        private void clear_Clicked(object sender, EventArgs e)
        {
        }
    }
}
