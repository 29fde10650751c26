// Stand-in for Microcharts.Forms (not served here): ChartView shows its chart's entries as rows of
// text ("label  value"), which is what the stand-in phone can show of a chart.
using System.Linq;
using Xamarin.Forms;

namespace Microcharts.Forms
{
    public class ChartView : ContentView
    {
        public static readonly BindableProperty ChartProperty =
            BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView), null,
                propertyChanged: (b, o, n) => ((ChartView)b).Draw());

        readonly StackLayout rows = new StackLayout();

        public ChartView()
        {
            Content = rows;
        }

        public Chart Chart
        {
            get => (Chart)GetValue(ChartProperty);
            set => SetValue(ChartProperty, value);
        }

        void Draw()
        {
            rows.Children.Clear();
            foreach (var entry in Chart?.Entries ?? Enumerable.Empty<ChartEntry>())
                rows.Children.Add(new Label { Text = entry.Label + "  " + entry.ValueLabel });
        }
    }
}
