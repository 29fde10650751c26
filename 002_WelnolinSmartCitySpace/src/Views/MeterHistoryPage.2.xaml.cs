using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views
{
    public partial class MeterHistoryPage : ContentPage
    {
        private DataTemplate CreateMeterItemTemplate()
        {
            // The factory runs once per item, so every card gets its own views, and the bindings
            // resolve against that item's BindingContext.
            return new DataTemplate(() =>
            {
                // The left margin pushes the icon 20 units in from the card edge, while the text
                // stays centred across the full width.
                var icon = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(20, 0, 0, 0),
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 25
                };
                // The grid defines no rows or columns, so both children share the single default
                // cell, and the text stack (row and column left at 0) overlays the icon.
                Grid.SetColumn(icon, 0);
                Grid.SetRow(icon, 0);
                // Binding paths are matched by name on the item; a missing property leaves the
                // view empty rather than throwing.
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

                return new ContentView { Content = grid };
            });
        }
    }
}
