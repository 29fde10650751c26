/*
 * Draws a row of ItemsCount tappable font icons and colours the first Value of them with
 * SelectedColor and the rest with UnselectedColor. Value is 1-based and SelectedIndex is 0-based:
 * every path that sets one also sets the other, so that Value equals SelectedIndex + 1. Changing
 * ItemsCount rebuilds the images, each with its own FontImageSource in UnselectedColor. Glyph and
 * IconSize changes edit those sources in place, while Value and SelectedColor changes recolour
 * them through SetSelectionAndColors. A tap sets both indexes and recolours, unless the control is
 * disabled. ItemsCount must be set before Value, and a rebuild does not reapply the current Value.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Items
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RatingControl : ContentView
    {
        public static BindableProperty GlyphProperty = BindableProperty.Create("Glyph", typeof(string), typeof(RatingControl), "\uf111", Xamarin.Forms.BindingMode.TwoWay, null, GlyphPropertyChanged, null, null, null);
        public static BindableProperty SelectedColorProperty = BindableProperty.Create("SelectedColor", typeof(Xamarin.Forms.Color), typeof(RatingControl), Color.FromHex("#FF0000"), Xamarin.Forms.BindingMode.OneWay, null, SelectedColorPropertyChanged, null, null, null);
        public static BindableProperty UnselectedColorProperty = BindableProperty.Create("UnselectedColor", typeof(Xamarin.Forms.Color), typeof(RatingControl), Color.FromHex("#CCCCCC"), Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
        /// <summary>
        /// With the default of -1 the build loop runs zero times. With 5, it builds five images.
        /// </summary>
        public static BindableProperty ItemsCountProperty = BindableProperty.Create("ItemsCount", typeof(int), typeof(RatingControl), -1, Xamarin.Forms.BindingMode.TwoWay, null, OnItemsCountChanged, null, null, null);
        public static BindableProperty IconSizeProperty = BindableProperty.Create("IconSize", typeof(int), typeof(RatingControl), 24, Xamarin.Forms.BindingMode.OneWay, null, IconSizePropertyChanged, null, null, null);
        public static BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(int), typeof(RatingControl), -1, Xamarin.Forms.BindingMode.TwoWay, null, null, null, null, null);
        /// <summary>
        /// Value 3 gives SelectedIndex 2 and colours images 0 to 2. Value 0 gives -1, and the
        /// default -1 gives -2, so both leave every image unselected.
        /// </summary>
        public static BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(int), typeof(RatingControl), -1, Xamarin.Forms.BindingMode.TwoWay, null, ValuePropertyChanged, null, null, null);

        static void GlyphPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var n = bindable as RatingControl;

            // Each child is an Image whose Source is a FontImageSource, because
            // OnItemsCountChanged adds only such images.
            foreach (var item in n.layout.Children)
            {
                var img = item as Image;
                (img.Source as FontImageSource).Glyph = (string)newValue;
            }
        }
        public string Glyph
        {
            get
            {
                return (string)GetValue(GlyphProperty);
            }
            set
            {
                SetValue(GlyphProperty, value);
            }
        }

        static void SelectedColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var r = bindable as RatingControl;
            // Recolours with the current Value, so the same number of icons stay highlighted in
            // the new colour.
            SetSelectionAndColors(bindable, r.Value);
        }
        public Xamarin.Forms.Color SelectedColor
        {
            get
            {
                return (Xamarin.Forms.Color)GetValue(SelectedColorProperty);
            }
            set
            {
                SetValue(SelectedColorProperty, value);
            }
        }

        public Xamarin.Forms.Color UnselectedColor
        {
            get
            {
                return (Xamarin.Forms.Color)GetValue(UnselectedColorProperty);
            }
            set
            {
                SetValue(UnselectedColorProperty, value);
            }
        }

        public int ItemsCount
        {
            get
            {
                return (int)GetValue(ItemsCountProperty);
            }
            set
            {
                SetValue(ItemsCountProperty, value);
            }
        }

        static void IconSizePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var n = bindable as RatingControl;

            foreach (var item in n.layout.Children)
            {
                var img = item as Image;
                (img.Source as FontImageSource).Size = Convert.ToDouble(newValue);
            }
        }
        public int IconSize
        {
            get
            {
                return (int)GetValue(IconSizeProperty);
            }
            set
            {
                SetValue(IconSizeProperty, value);
            }
        }
        public int SelectedIndex
        {
            get
            {
                return (int)GetValue(SelectedIndexProperty);
            }
            set
            {
                SetValue(SelectedIndexProperty, value);
            }
        }

        static void ValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            SetSelectionAndColors(bindable, (int)newValue);
        }

        private static void SetSelectionAndColors(BindableObject bindable, int value)
        {
            var r = bindable as RatingControl;
            // Writing SelectedIndex keeps it in step with Value, and the two-way binding publishes
            // it to the bound source.
            r.SelectedIndex = value - 1;
            // Indexes layout children up to ItemsCount, relying on the layout holding exactly
            // ItemsCount Image children built by OnItemsCountChanged.
            for (int i = 0; i < r.ItemsCount; i++)
            {
                var item = r.layout.Children[i] as Image;
                // The comparison is <= so that the icon at SelectedIndex itself is highlighted,
                // together with every icon before it.
                if (i <= r.SelectedIndex)
                {
                    (item.Source as FontImageSource).Color = r.SelectedColor;
                    continue;
                }
                else
                {
                    (item.Source as FontImageSource).Color = r.UnselectedColor;
                }
            }
        }
        public int Value
        {
            get
            {
                return (int)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        public RatingControl()
        {
            InitializeComponent();
        }

        private static void OnItemsCountChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var picker = bindable as RatingControl;
            // Old images are removed first, so the new count replaces the old row rather than
            // adding to it.
            picker.layout.Children.Clear();
            if (newvalue != null)
                for (int i = 0; i < (int)newvalue; i++)
                {
                    // Each image gets its own FontImageSource, so later edits to Glyph, Size or
                    // Color apply per icon. The font family is read from the application resources
                    // and cast to OnPlatform<string>.
                    var img = new Image() { Source = new FontImageSource() { Glyph = picker.Glyph, FontFamily = (OnPlatform<string>)Application.Current.Resources["FontAwesomeSolid"], Size = picker.IconSize, Color = picker.UnselectedColor } };
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.NumberOfTapsRequired = 1;
                    tapGestureRecognizer.Tapped += (s, e) =>
                    {
                        // Only taps are blocked when the control is disabled. Setting Value from
                        // code still recolours the icons.
                        if (!picker.IsEnabled)
                        {
                            return;
                        }

                        picker.SelectedIndex = picker.layout.Children.IndexOf(s as View);
                        // A changed Value also runs ValuePropertyChanged, which recolours through
                        // SetSelectionAndColors. Tapping the icon that is already current leaves
                        // Value unchanged, so its callback does not fire, and the loop below still
                        // paints the row directly.
                        picker.Value = picker.SelectedIndex + 1;
                        for (int j = 0; j < picker.ItemsCount; j++)
                        {
                            var item = picker.layout.Children[j] as Image;
                            if (j <= picker.SelectedIndex)
                            {
                                (item.Source as FontImageSource).Color = picker.SelectedColor;
                                continue;
                            }
                            else
                            {
                                (item.Source as FontImageSource).Color = picker.UnselectedColor;
                            }
                        }
                    };
                    img.GestureRecognizers.Add(tapGestureRecognizer);

                    picker.layout.Children.Add(img);
                }
        }
    }
}
