/*
 * A two-tab switch built from two Buttons in a two-column grid. Every bindable property has the
 * same change callback, and it calls Update, which recomputes both buttons' text and colours from
 * the current values. A click writes SelectedTabIndex, whose TwoWay default pushes the index back
 * to a bound source. The change then triggers Update, which recolours the tabs.
 */
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Controls
{
    /// <summary>
    /// Two-tab switch: tapping a tab sets SelectedTabIndex (0 or 1), and the selected tab takes the
    /// selected colours.
    /// </summary>
    public class SimSegmentedControl : ContentView
    {
        public static readonly BindableProperty TabBackgroundColorProperty = Create(nameof(TabBackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty SelectedTabBackgroundColorProperty = Create(nameof(SelectedTabBackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty TabTextColorProperty = Create(nameof(TabTextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty SelectedTabTextColorProperty = Create(nameof(SelectedTabTextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty Tab1TextProperty = Create(nameof(Tab1Text), typeof(string), null);
        public static readonly BindableProperty Tab2TextProperty = Create(nameof(Tab2Text), typeof(string), null);
        /// <summary>
        /// This is the only property that defaults to TwoWay, so a binding receives the tab the
        /// user taps. An index other than 0 or 1 gives both tabs the unselected colours.
        /// </summary>
        public static readonly BindableProperty SelectedTabIndexProperty = Create(nameof(SelectedTabIndex), typeof(int), 0, BindingMode.TwoWay);

        public Color TabBackgroundColor { get => (Color)GetValue(TabBackgroundColorProperty); set => SetValue(TabBackgroundColorProperty, value); }
        public Color SelectedTabBackgroundColor { get => (Color)GetValue(SelectedTabBackgroundColorProperty); set => SetValue(SelectedTabBackgroundColorProperty, value); }
        public Color TabTextColor { get => (Color)GetValue(TabTextColorProperty); set => SetValue(TabTextColorProperty, value); }
        public Color SelectedTabTextColor { get => (Color)GetValue(SelectedTabTextColorProperty); set => SetValue(SelectedTabTextColorProperty, value); }
        public string Tab1Text { get => (string)GetValue(Tab1TextProperty); set => SetValue(Tab1TextProperty, value); }
        public string Tab2Text { get => (string)GetValue(Tab2TextProperty); set => SetValue(Tab2TextProperty, value); }
        public int SelectedTabIndex { get => (int)GetValue(SelectedTabIndexProperty); set => SetValue(SelectedTabIndexProperty, value); }

        private readonly Button tab1 = new Button();
        private readonly Button tab2 = new Button();

        public SimSegmentedControl()
        {
            // Tapping the tab that is already selected sets the same value, so no change callback
            // and no Update follow.
            tab1.Clicked += (s, e) => SelectedTabIndex = 0;
            tab2.Clicked += (s, e) => SelectedTabIndex = 1;
            // The two ColumnDefinitions default to star width, so the tabs share the width equally
            // with no gap between them.
            var grid = new Grid { ColumnSpacing = 0 };
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.Children.Add(tab1, 0, 0);
            grid.Children.Add(tab2, 1, 0);
            Content = grid;
            // Change callbacks fire only when a value actually changes. Without this call, the
            // buttons would never be given the default selection's colours or texts set before
            // construction.
            Update();
        }

        /// <summary>
        /// Every property made here shares the callback below, and its binding mode defaults to
        /// OneWay unless one is passed in. The cast is valid because each property is owned by
        /// SimSegmentedControl.
        /// </summary>
        private static BindableProperty Create(string name, System.Type type, object defaultValue, BindingMode mode = BindingMode.OneWay)
        {
            return BindableProperty.Create(name, type, typeof(SimSegmentedControl), defaultValue, mode,
                propertyChanged: (bindable, oldValue, newValue) => ((SimSegmentedControl)bindable).Update());
        }

        /// <summary>
        /// Whichever property changed, all six button values are rewritten. Tab i takes the
        /// selected colours only when SelectedTabIndex equals i; for example, index 1 gives tab1
        /// the TabBackgroundColor and tab2 the SelectedTabBackgroundColor.
        /// </summary>
        private void Update()
        {
            tab1.Text = Tab1Text;
            tab2.Text = Tab2Text;
            tab1.BackgroundColor = SelectedTabIndex == 0 ? SelectedTabBackgroundColor : TabBackgroundColor;
            tab1.TextColor = SelectedTabIndex == 0 ? SelectedTabTextColor : TabTextColor;
            tab2.BackgroundColor = SelectedTabIndex == 1 ? SelectedTabBackgroundColor : TabBackgroundColor;
            tab2.TextColor = SelectedTabIndex == 1 ? SelectedTabTextColor : TabTextColor;
        }
    }
}
