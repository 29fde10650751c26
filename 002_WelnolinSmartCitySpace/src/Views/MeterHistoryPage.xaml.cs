/*
 * Builds a Xamarin.Forms page with a meter card, three switchable tabs (bills, payments, info) and
 * a bindable list of scale entries. The constructor loads the XAML, fills the meter card from a
 * template built in code, and gives the scales layout a template for each item. Each of the three
 * toggle handlers shows one tab, hides the other two and sets the headers to match, ignoring
 * toggle-off events. Both templates bind by property name to whatever binding context their views
 * receive.
 */
using Welnolin.SmartCitySpace.ViewModels;
using Microcharts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using SkiaSharp;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeterHistoryPage : ContentPage
    {
        public MeterHistoryPage()
        {
            InitializeComponent();




            chartView.BackgroundColor = Color.Red;

            // CreateContent runs once here, and the resulting view takes meterCard's binding
            // context, so its bindings resolve IconSource, Model and SerialCode against that
            // object.
            meterCard.Content = (View)CreateMeterItemTemplate().CreateContent();
            // For each item in the layout's ItemsSource, LoadDataTemplate builds a fresh view
            // whose binding context is that item.
            BindableLayout.SetItemTemplate(scalesLayout, new DataTemplate(LoadDataTemplate));



        }

        private void BillsTabHeader_Toggled(object sender, ToggledEventArgs e)
        {
            // Only toggling a header on selects a tab, so switching headers off, as the lines
            // below do to the other two, never changes which tab is shown.
            if (e.Value == false)
            {
                return;
            }
            paymentsTab.IsVisible = false;
            infoTab.IsVisible = false;
            billsTab.IsVisible = true;

            // All three header states are set explicitly so that only the selected header stays
            // on.
            billsTabHeader.IsToggled = true;
            paymentsTabHeader.IsToggled = false;
            infoTabHeader.IsToggled = false;
        }

        private void PaymentsTabHeader_Toggled(object sender, ToggledEventArgs e)
        {
            // Same off-event guard as in the bills handler.
            if (e.Value == false)
            {
                return;
            }
            billsTab.IsVisible = false;
            infoTab.IsVisible = false;
            paymentsTab.IsVisible = true;

            billsTabHeader.IsToggled = false;
            paymentsTabHeader.IsToggled = true;
            infoTabHeader.IsToggled = false;
        }

        private void infoTabHeader_Toggled(object sender, ToggledEventArgs e)
        {
            // Same off-event guard as in the other two handlers.
            if (e.Value == false)
            {
                return;
            }

            billsTab.IsVisible = false;
            paymentsTab.IsVisible = false;
            infoTab.IsVisible = true;

            billsTabHeader.IsToggled = false;
            paymentsTabHeader.IsToggled = false;
            infoTabHeader.IsToggled = true;
        }

        private DataTemplate CreateMeterItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var icon = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(20, 0, 0, 0),
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 25
                };
                // textStack gets no row or column, so it also sits in cell 0,0; the icon keeps to
                // the left through its start alignment and 20-unit margin while the text is
                // centred.
                Grid.SetColumn(icon, 0);
                Grid.SetRow(icon, 0);
                // Paths are resolved by name against the meter card's binding context.
                icon.SetBinding(Image.SourceProperty, "IconSource");

                var modelLabel = new Label
                {
                    MaxLines = 2,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.FromHex("#333333")
                };
                modelLabel.SetBinding(Label.TextProperty, "Model");

                var serialLabel = new Label
                {
                    MaxLines = 1,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.FromHex("#999999")
                };
                serialLabel.SetBinding(Label.TextProperty, "SerialCode");

                var textStack = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                textStack.Children.Add(modelLabel);
                textStack.Children.Add(serialLabel);

                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(10, 10, 10, 10),
                    Margin = new Thickness(0, 0, 0, 30)
                };
                grid.Children.Add(icon);
                grid.Children.Add(textStack);

                // The grid is wrapped in a ContentView, which the constructor casts to View.
                return new ContentView { Content = grid };
            });
        }

        private static View LoadDataTemplate()
        {
            Grid root = new global::Xamarin.Forms.Grid
            {
                HorizontalOptions = LayoutOptions.Fill
            };

            Label amountLabel = new Label();
            amountLabel.SetBinding(Label.TextProperty, "Amount");
            // A dynamic resource looks up the style by the key "PrimaryLabel" and reapplies it if
            // that resource is later replaced.
            amountLabel.SetDynamicResource(VisualElement.StyleProperty, "PrimaryLabel");

            root.Children.Add(amountLabel);
            return root;
        }
    }
}
