/*
 * Shows an account's bills and payments in two switchable lists and leads into the advance payment
 * flow. On appearing, the page either reuses an AccountViewModel already set as binding context or
 * builds one by searching the current user's realties for the account whose Id matches the "id"
 * query value. It then loads the histories only if they exist and are empty, and reloads payment
 * options every time. Both the button and the tap gesture push EnterAdvancedPaymentAmountPage,
 * handing over the same view model. Bill rows are built in code, and each row's icon button runs
 * the view model's OpenUrlCommand with that row's item.
 */
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.Views.Behaviours;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Label = Xamarin.Forms.Label;

namespace Welnolin.SmartCitySpace.Views
{
    [QueryProperty(nameof(ObjectId), "id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillsPaymentsPage : ContentPage
    {
        /// <summary>
        /// Blocks repeat taps while a push is in progress; it is cleared in a finally block, so a
        /// failed push does not leave taps blocked.
        /// </summary>
        bool isTapped = false;
        /// <summary>
        /// Filled from the "id" navigation query parameter; OnAppearing reads it only when no
        /// binding context was supplied.
        /// </summary>
        public string ObjectId
        {
            get;
            set;
        }

        public AccountViewModel ViewModel { get; set; }

        public BillsPaymentsPage()
        {
            InitializeComponent();
            // Bill rows come from CreatePaymentCell, so their layout is defined in code rather
            // than XAML.
            billsTab.ItemTemplate = new DataTemplate(CreatePaymentCell);
        }

        /// <summary>
        /// Each read creates a new template whose label binds to the item's Address and is styled
        /// through dynamic resources, so theme changes reach it.
        /// </summary>
        private DataTemplate AddressItemTemplate => new DataTemplate(() =>
        {
            var label = new Label
            {
                MaxLines = 2,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };
            label.SetBinding(Label.TextProperty, "Address");
            label.SetDynamicResource(VisualElement.StyleProperty, "PrimaryLabel");
            label.SetDynamicResource(Label.TextColorProperty, "BarShellTextColor");
            return label;
        });

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (BindingContext != null)
            {
                ViewModel = (AccountViewModel)BindingContext;
            }
            else
            {
                var viewModel = new AccountViewModel();
                viewModel.IsRealtyChangeEnabled = false;

                // The loop stops at the first realty holding a matching account; if none matches,
                // ViewModel and BindingContext stay unset and the null-conditional checks below
                // skip every load.
                var realties = await App.Realties.GetRealtiesByUser(AccountManager.CurrentUserId, true);

                foreach (var realty in realties)
                {
                    var account = realty.Accounts.Where(z => z.Id == ObjectId).FirstOrDefault();

                    if (account != null)
                    {
                        viewModel.Account = account;
                        viewModel.SelectedRealty = realty;
                        ViewModel = viewModel;
                        BindingContext = ViewModel;
                        break;
                    }
                }
            }

            // The lifted comparison is false for a missing account or a null list, so a load runs
            // only for an existing empty list: Count 0 loads, Count 3 does not.
            if (ViewModel?.Account?.BillHistories?.Count <= 0)
                ViewModel.LoadBillHistoryCommand.Execute(null);

            if (ViewModel?.Account?.PaymentHistories?.Count <= 0)
                ViewModel.LoadPaymentHistoryCommand.Execute(null);

            // Payment options are reloaded on every appearance, unlike the histories.
            ViewModel?.LoadPaymentOptionsCommand.Execute(null);
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Validation runs on the email field; the first invalid result shows its message and
            // stops, before payment availability is checked.
            List<IValidationBehavior> validationResults = ValidationHelper.CheckValidation(this.email);
            
            foreach (var item in validationResults)
            {
                if(!item.IsValid)
                {
                    await DisplayAlert(Text.Get(TT.INFORMATION, Lan.CURRENT), item.ValidationMessage, "OK");
                    return;
                }
            }
            if(ViewModel == null || !ViewModel.IsPaymentAvailable)
            {
                await DisplayAlert(Text.Get(TT.INFORMATION, Lan.CURRENT), Text.Get(TT.PAYMENT_IS_NOT_AVAILABLE, Lan.CURRENT), "OK");
                return;
            }

            EnterAdvancedPaymentAmountPage page = new EnterAdvancedPaymentAmountPage();

            // The next page receives this page's AccountViewModel, so it works on the same account
            // and realty.
            page.BindingContext = (AccountViewModel)this.BindingContext;

            await Navigation.PushAsync(page);
        }

        void BillsTabHeader_Toggled(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            this.billsTab.IsVisible = e.Value;
            this.paymentsTab.IsVisible = !e.Value;
            // Setting the other header off raises its Toggled with false, which applies the same
            // visibility again; the false branch changes no header, so the chain ends there.
            if (e.Value)
            {
                this.billsTabHeader.IsToggled = true;
                this.paymentsTabHeader.IsToggled = false;
            }
        }

        void PaymentsTabHeader_Toggled(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            this.billsTab.IsVisible = !e.Value;
            this.paymentsTab.IsVisible = e.Value;
            if (e.Value)
            {
                this.billsTabHeader.IsToggled = false;
                this.paymentsTabHeader.IsToggled = true;
            }
        }

        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            if (isTapped)
                return;

            try
            {
                // The flag is set inside try so the finally block always clears it, even if
                // PushAsync throws.
                isTapped = true;

                EnterAdvancedPaymentAmountPage page = new EnterAdvancedPaymentAmountPage();

                page.BindingContext = ViewModel;

                await Navigation.PushAsync(page);
            }
            finally
            {
                isTapped = false;
            }
        }

        private ViewCell CreatePaymentCell()
        {
            var item = new Grid
            {
                Padding = new Thickness(20, 12, 20, 12)
            };
            item.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            item.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            item.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            item.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var sumLabel = new Label();
            sumLabel.SetBinding(Label.TextProperty, "SumAndCurrencyLocalized");
            sumLabel.SetDynamicResource(VisualElement.StyleProperty, "PrimaryLabel");
            sumLabel.FontSize = 18;
            Grid.SetColumn(sumLabel, 0);
            Grid.SetRow(sumLabel, 0);
            sumLabel.VerticalOptions = LayoutOptions.Center;
            sumLabel.VerticalTextAlignment = TextAlignment.Center;
            item.Children.Add(sumLabel);

            var dateLabel = new Label();
            dateLabel.SetBinding(Label.TextProperty, "ShortDateLocalized");
            dateLabel.SetDynamicResource(VisualElement.StyleProperty, "SecondaryLabel");
            dateLabel.FontSize = 14;
            Grid.SetColumn(dateLabel, 1);
            Grid.SetRow(dateLabel, 0);
            dateLabel.VerticalOptions = LayoutOptions.Center;
            dateLabel.VerticalTextAlignment = TextAlignment.Center;
            item.Children.Add(dateLabel);

            var openButton = new ImageButton
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 24,
                WidthRequest = 24
            };
            Grid.SetColumn(openButton, 2);
            Grid.SetRow(openButton, 0);
            // The button's binding context is the page's view model, so OpenUrlCommand resolves
            // there, while the parameter is the grid's binding context, meaning the row's own bill
            // item.
            openButton.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: this));
            openButton.SetBinding(ImageButton.CommandProperty, "OpenUrlCommand");
            openButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("BindingContext", source: item));

            var icon = new FontImageSource();
            icon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
            // The glyph comes from the font named by the FontAwesomeSolid resource and is tinted
            // with PrimaryColor.
            icon.Glyph = "\uF15C";
            icon.Size = 20;
            icon.SetDynamicResource(FontImageSource.FontFamilyProperty, "FontAwesomeSolid");
            openButton.Source = icon;
            item.Children.Add(openButton);

            return new ViewCell { View = item };
        }
    }
}
