using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnolin.SmartCitySpace.ViewModels;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(ObjectId), "id")]
    public partial class BillsPaymentsPage : ContentPage
    {
        public BillsPaymentsPage()
        {
            InitializeComponent();
            // The view model must be set here, before Shell applies the query property, or
            // ObjectId would find no view model.
            BindingContext = new BillsPaymentsViewModel();
        }
        /// <summary>
        /// Write-only target for the "id" query parameter; setting it triggers loading for that id.
        /// Loading is skipped if BindingContext is not a BillsPaymentsViewModel.
        /// </summary>
        public string ObjectId
        {
            set
            {
                var viewModel = BindingContext as BillsPaymentsViewModel;
                if (viewModel != null)
                    viewModel.LoadDataByByIdCommand.Execute(value);
            }
        }

        /// <summary>
        /// Builds one list row: amount, date, document button.
        /// </summary>
        private ViewCell CreatePaymentCell()
        {
            var item = new Grid
            {
                Padding = new Thickness(20, 12, 20, 12)
            };
            // Star column lets the amount take remaining width; date and button size to content.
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
            // The button's own context is rebound to the page so OpenUrlCommand resolves on the
            // page's view model; the payment row's context is then reached through the grid
            // instead.
            openButton.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: this));
            openButton.SetBinding(ImageButton.CommandProperty, "OpenUrlCommand");
            // Binding to the grid's BindingContext passes the row's payment object, since the
            // button's own context no longer is the payment after rebinding.
            openButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("BindingContext", source: item));

            var icon = new FontImageSource();
            icon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
            icon.Glyph = "\uF15C";
            icon.Size = 20;
            icon.SetDynamicResource(FontImageSource.FontFamilyProperty, "FontAwesomeSolid");
            openButton.Source = icon;
            item.Children.Add(openButton);

            return new ViewCell { View = item };
        }
    }
}
