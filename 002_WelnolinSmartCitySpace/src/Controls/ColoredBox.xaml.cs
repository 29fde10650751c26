/*
 * Renders a content view framed by four separately configurable border boxes, with an optional
 * warning strip and a warning mode that recolours the frame and background. Every setting is a
 * one-way bindable property. The constructor builds the XAML tree, hooks property and
 * binding-context changes, then applies the colours once. ColoredBox_PropertyChanged filters
 * change notifications by name and sends colour and warning changes into SetColor, the only method
 * in this class that writes the border colours, the warning grid's visibility and background, and
 * the view's own BackgroundColor. SetColor reads every current value on each call, so the order in
 * which callers change properties does not affect the result.
 */
using System;
using System.ComponentModel;
using DLToolkit.Forms.Controls.Helpers.FlowListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(true)]
    [ContentProperty("BoxContent")]
    [Preserve(AllMembers = true)]
    public partial class ColoredBox : ContentView, INotifyPropertyChanged
    {
        /// <summary>
        /// Border visibility flags, one per edge, all default to true so a new box shows a full
        /// frame. SetColor does not read them, and their names match none of the handler's tests.
        /// </summary>
        public static readonly BindableProperty TopBorderVisibleProperty = BindableProperty.Create("TopBorderVisible", typeof(bool), typeof(ColoredBox), true, BindingMode.OneWay);

        public static readonly BindableProperty BottomBorderVisibleProperty = BindableProperty.Create("BottomBorderVisible", typeof(bool), typeof(ColoredBox), true, BindingMode.OneWay);

        public static readonly BindableProperty LeftBorderVisibleProperty = BindableProperty.Create("LeftBorderVisible", typeof(bool), typeof(ColoredBox), true, BindingMode.OneWay);

        public static readonly BindableProperty RightBorderVisibleProperty = BindableProperty.Create("RightBorderVisible", typeof(bool), typeof(ColoredBox), true, BindingMode.OneWay);

        /// <summary>
        /// Border thicknesses per edge, each defaulting to 1.0. Their names end in Size, so
        /// changing one does not trigger a colour recompute.
        /// </summary>
        public static readonly BindableProperty TopBorderSizeProperty = BindableProperty.Create("TopBorderSize", typeof(double), typeof(ColoredBox), 1.0, BindingMode.OneWay);

        public static readonly BindableProperty BottomBorderSizeProperty = BindableProperty.Create("BottomBorderSize", typeof(double), typeof(ColoredBox), 1.0, BindingMode.OneWay);

        public static readonly BindableProperty LeftBorderSizeProperty = BindableProperty.Create("LeftBorderSize", typeof(double), typeof(ColoredBox), 1.0, BindingMode.OneWay);

        public static readonly BindableProperty RightBorderSizeProperty = BindableProperty.Create("RightBorderSize", typeof(double), typeof(ColoredBox), 1.0, BindingMode.OneWay);
        /// <summary>
        /// Per-edge opt-in for warning recolouring, default true. These flags matter only while
        /// IsWarningFrameEnabled is true: a true flag makes that edge take WarningColor, and a
        /// false flag keeps the edge's own border colour. Their names end in ColorChangeable, so
        /// toggling one reruns SetColor.
        /// </summary>
        public static readonly BindableProperty TopBorderColorChangeableProperty = BindableProperty.Create("TopBorderColorChangeable", typeof(bool), typeof(ColoredBox), true, BindingMode.OneWay);

        public static readonly BindableProperty BottomBorderColorChangeableProperty = BindableProperty.Create("BottomBorderColorChangeable", typeof(bool), typeof(ColoredBox), true, BindingMode.OneWay);

        public static readonly BindableProperty LeftBorderColorChangeableProperty = BindableProperty.Create("LeftBorderColorChangeable", typeof(bool), typeof(ColoredBox), true, BindingMode.OneWay);

        public static readonly BindableProperty RightBorderColorChangeableProperty = BindableProperty.Create("RightBorderColorChangeable", typeof(bool), typeof(ColoredBox), true, BindingMode.OneWay);


        /// <summary>
        /// Normal border colours, default Color.Accent. They are used for every edge when the
        /// warning frame is off, and for any single edge whose ColorChangeable flag is false.
        /// </summary>
        public static readonly BindableProperty TopBorderColorProperty = BindableProperty.Create("TopBorderColor", typeof(Color), typeof(ColoredBox), Color.Accent, BindingMode.OneWay);

        public static readonly BindableProperty BottomBorderColorProperty = BindableProperty.Create("BottomBorderColor", typeof(Color), typeof(ColoredBox), Color.Accent, BindingMode.OneWay);

        public static readonly BindableProperty LeftBorderColorProperty = BindableProperty.Create("LeftBorderColor", typeof(Color), typeof(ColoredBox), Color.Accent, BindingMode.OneWay);

        public static readonly BindableProperty RightBorderColorProperty = BindableProperty.Create("RightBorderColor", typeof(Color), typeof(ColoredBox), Color.Accent, BindingMode.OneWay);

        /// <summary>
        /// Background for the whole view in the normal state; SetColor copies it into
        /// BackgroundColor while IsWarningFrameEnabled is false.
        /// </summary>
        public static readonly BindableProperty BackgroundColorRegularProperty = BindableProperty.Create("BackgroundColorRegular", typeof(Color), typeof(ColoredBox), Color.White, BindingMode.OneWay);

        /// <summary>
        /// Background used instead while IsWarningFrameEnabled is true. Because its default is also
        /// white, turning on the warning frame changes only the borders and the warning strip
        /// unless this value is set.
        /// </summary>
        public static readonly BindableProperty BackgroundColorWarningProperty = BindableProperty.Create("BackgroundColorWarning", typeof(Color), typeof(ColoredBox), Color.White, BindingMode.OneWay);

        /// <summary>
        /// Default inner spacing of 24 left, 3 top, 18 right and 12 bottom, following the left,
        /// top, right, bottom order of Thickness's four-argument constructor.
        /// </summary>
        public static readonly BindableProperty InternalPaddingProperty = BindableProperty.Create("InternalPadding", typeof(Thickness), typeof(ColoredBox), new Thickness(24, 3, 18, 12), BindingMode.OneWay);
        public static readonly BindableProperty IconEnabledProperty = BindableProperty.Create("IconEnabled", typeof(bool), typeof(ColoredBox), true, BindingMode.OneWay);

        /// <summary>
        /// Holds the caller's child view. Because of the ContentProperty attribute, a view nested
        /// inside the ColoredBox tag in XAML is assigned here rather than to ContentView.Content.
        /// </summary>
        public static readonly BindableProperty BoxContentProperty = BindableProperty.Create("BoxContent", typeof(View), typeof(ColoredBox), default(View), BindingMode.OneWay);

        /// <summary>
        /// Plain and formatted forms of the warning text; their defaults are an empty string and
        /// null.
        /// </summary>
        public static readonly BindableProperty WarningMessageProperty = BindableProperty.Create("WarningMessage", typeof(string), typeof(ColoredBox), string.Empty, BindingMode.OneWay);
        public static readonly BindableProperty WarningFormattedMessageProperty = BindableProperty.Create("WarningFormattedMessage", typeof(FormattedString), typeof(ColoredBox), default(FormattedString), BindingMode.OneWay);

        /// <summary>
        /// Changing this flag still reruns SetColor through the handler, but SetColor decides
        /// visibility and colours only from IsWarningMessageEnabled and IsWarningFrameEnabled.
        /// </summary>
        [Obsolete]
        public static readonly BindableProperty IsWarningEnabledProperty = BindableProperty.Create("IsWarningEnabled", typeof(bool), typeof(ColoredBox), false, BindingMode.OneWay);

        /// <summary>
        /// These two switches are independent. The message flag only shows or hides WarningGrid,
        /// while the frame flag drives the border colours, the strip background and the view
        /// background, so either can be on without the other.
        /// </summary>
        public static readonly BindableProperty IsWarningMessageEnabledProperty = BindableProperty.Create("IsWarningMessageEnabled", typeof(bool), typeof(ColoredBox), false, BindingMode.OneWay);
        public static readonly BindableProperty IsWarningFrameEnabledProperty = BindableProperty.Create("IsWarningFrameEnabled", typeof(bool), typeof(ColoredBox), false, BindingMode.OneWay);

        /// <summary>
        /// Default glyph string for the icon; the change handler copies new values straight into
        /// IconImageSource.Glyph.
        /// </summary>
        public static readonly BindableProperty IconGlyphProperty = BindableProperty.Create("IconGlyph", typeof(string), typeof(ColoredBox), "\uf06a", BindingMode.OneWay);

        /// <summary>
        /// Its name ends in Color, so setting it also reruns SetColor, although SetColor does not
        /// read it.
        /// </summary>
        public static readonly BindableProperty IconGlyphColorProperty = BindableProperty.Create("IconGlyphColor", typeof(Color), typeof(ColoredBox), Color.FromHex("#7b202f"), BindingMode.OneWay);

        public static readonly BindableProperty IconGlyphSizeProperty = BindableProperty.Create("IconGlyphSize", typeof(double), typeof(ColoredBox), 24.0, BindingMode.OneWay);

        /// <summary>
        /// Applied to every edge whose ColorChangeable flag is true, but only while the warning
        /// frame is on.
        /// </summary>
        public static readonly BindableProperty WarningColorProperty = BindableProperty.Create("WarningColor", typeof(Color), typeof(ColoredBox), Color.Red, BindingMode.OneWay);
        public static readonly BindableProperty WarningTextColorProperty = BindableProperty.Create("WarningTextColor", typeof(Color), typeof(ColoredBox), Color.Red, BindingMode.OneWay);
        /// <summary>
        /// Background given to WarningGrid by SetColor while the frame warning is on.
        /// </summary>
        public static readonly BindableProperty WarningHightlightColorProperty = BindableProperty.Create("WarningHightlightColor", typeof(Color), typeof(ColoredBox), Color.LightPink, BindingMode.OneWay);

        public ColoredBox()
        {
            // Must run first, because SetColor and the change handler touch WarningGrid, the four
            // border boxes and IconImageSource, which exist only once the XAML tree is built.
            InitializeComponent();

            // Subscribing to its own PropertyChanged means every bindable property set afterwards,
            // whether from XAML attributes, code or a binding, passes through the name filter in
            // ColoredBox_PropertyChanged.
            this.PropertyChanged += ColoredBox_PropertyChanged;
            this.BindingContextChanged += ColoredBox_BindingContextChanged;

            // Applies the defaults once. With both warning flags false, the strip is hidden, each
            // border gets Color.Accent and the background is white. Values that a page's XAML sets
            // after construction then raise PropertyChanged and recompute.
            SetColor();
        }

        public bool IconEnabled
        {
            get
            {
                return (bool)GetValue(IconEnabledProperty);
            }
            set
            {
                SetValue(IconEnabledProperty, value);
            }
        }

        public Thickness InternalPadding
        {
            get
            {
                return (Thickness)GetValue(InternalPaddingProperty);
            }
            set
            {
                SetValue(InternalPaddingProperty, value);
            }
        }

        public Color BackgroundColorRegular
        {
            get
            {
                return (Color)GetValue(BackgroundColorRegularProperty);
            }
            set
            {
                SetValue(BackgroundColorRegularProperty, value);
            }
        }

        public Color BackgroundColorWarning
        {
            get
            {
                return (Color)GetValue(BackgroundColorWarningProperty);
            }
            set
            {
                SetValue(BackgroundColorWarningProperty, value);
            }
        }

        public Color TopBorderColor
        {
            get
            {
                return (Color)GetValue(TopBorderColorProperty);
            }
            set
            {
                SetValue(TopBorderColorProperty, value);
            }
        }

        public Color BottomBorderColor
        {
            get
            {
                return (Color)GetValue(BottomBorderColorProperty);
            }
            set
            {
                SetValue(BottomBorderColorProperty, value);
            }
        }

        public Color LeftBorderColor
        {
            get
            {
                return (Color)GetValue(LeftBorderColorProperty);
            }
            set
            {
                SetValue(LeftBorderColorProperty, value);
            }
        }

        public Color RightBorderColor
        {
            get
            {
                return (Color)GetValue(RightBorderColorProperty);
            }
            set
            {
                SetValue(RightBorderColorProperty, value);
            }
        }

        public bool TopBorderColorChangeable
        {
            get
            {
                return (bool)GetValue(TopBorderColorChangeableProperty);
            }
            set
            {
                SetValue(TopBorderColorChangeableProperty, value);
            }
        }

        public bool BottomBorderColorChangeable
        {
            get
            {
                return (bool)GetValue(BottomBorderColorChangeableProperty);
            }
            set
            {
                SetValue(BottomBorderColorChangeableProperty, value);
            }
        }

        public bool LeftBorderColorChangeable
        {
            get
            {
                return (bool)GetValue(LeftBorderColorChangeableProperty);
            }
            set
            {
                SetValue(LeftBorderColorChangeableProperty, value);
            }
        }

        public bool RightBorderColorChangeable
        {
            get
            {
                return (bool)GetValue(RightBorderColorChangeableProperty);
            }
            set
            {
                SetValue(RightBorderColorChangeableProperty, value);
            }
        }

        public bool TopBorderVisible
        {
            get
            {
                return (bool)GetValue(TopBorderVisibleProperty);
            }
            set
            {
                SetValue(TopBorderVisibleProperty, value);
            }
        }

        public bool BottomBorderVisible
        {
            get
            {
                return (bool)GetValue(BottomBorderVisibleProperty);
            }
            set
            {
                SetValue(BottomBorderVisibleProperty, value);
            }
        }

        public bool LeftBorderVisible
        {
            get
            {
                return (bool)GetValue(LeftBorderVisibleProperty);
            }
            set
            {
                SetValue(LeftBorderVisibleProperty, value);
            }
        }

        public bool RightBorderVisible
        {
            get
            {
                return (bool)GetValue(RightBorderVisibleProperty);
            }
            set
            {
                SetValue(RightBorderVisibleProperty, value);
            }
        }

        public double TopBorderSize
        {
            get
            {
                return (double)GetValue(TopBorderSizeProperty);
            }
            set
            {
                SetValue(TopBorderSizeProperty, value);
            }
        }

        public double BottomBorderSize
        {
            get
            {
                return (double)GetValue(BottomBorderSizeProperty);
            }
            set
            {
                SetValue(BottomBorderSizeProperty, value);
            }
        }

        public double LeftBorderSize
        {
            get
            {
                return (double)GetValue(LeftBorderSizeProperty);
            }
            set
            {
                SetValue(LeftBorderSizeProperty, value);
            }
        }

        public double RightBorderSize
        {
            get
            {
                return (double)GetValue(RightBorderSizeProperty);
            }
            set
            {
                SetValue(RightBorderSizeProperty, value);
            }
        }

        public double IconGlyphSize
        {
            get
            {
                return (double)GetValue(IconGlyphSizeProperty);
            }
            set
            {
                SetValue(IconGlyphSizeProperty, value);
            }
        }

        public Color IconGlyphColor
        {
            get
            {
                return (Color)GetValue(IconGlyphColorProperty);
            }
            set
            {
                SetValue(IconGlyphColorProperty, value);
            }
        }

        public FormattedString WarningFormattedMessage
        {
            get
            {
                return (FormattedString)GetValue(WarningFormattedMessageProperty);
            }
            set
            {
                SetValue(WarningFormattedMessageProperty, value);
            }
        }

        public string IconGlyph
        {
            get
            {
                return (string)GetValue(IconGlyphProperty);
            }
            set
            {
                SetValue(IconGlyphProperty, value);
            }
        }

        public View BoxContent
        {
            get
            {
                return (View)GetValue(BoxContentProperty);
            }
            set
            {
                SetValue(BoxContentProperty, value);
            }
        }

        public string WarningMessage
        {
            get
            {
                return (string)GetValue(WarningMessageProperty);
            }
            set
            {
                SetValue(WarningMessageProperty, value);
            }
        }

        [Obsolete]
        public bool IsWarningEnabled
        {
            get
            {
                return (bool)GetValue(IsWarningEnabledProperty);
            }
            set
            {
                SetValue(IsWarningEnabledProperty, value);
            }
        }

        public bool IsWarningMessageEnabled
        {
            get
            {
                return (bool)GetValue(IsWarningMessageEnabledProperty);
            }
            set
            {
                SetValue(IsWarningMessageEnabledProperty, value);
            }
        }

        public bool IsWarningFrameEnabled
        {
            get
            {
                return (bool)GetValue(IsWarningFrameEnabledProperty);
            }
            set
            {
                SetValue(IsWarningFrameEnabledProperty, value);
            }
        }

        public Color WarningColor
        {
            get
            {
                return (Color)GetValue(WarningColorProperty);
            }
            set
            {
                SetValue(WarningColorProperty, value);
            }
        }

        public Color WarningTextColor
        {
            get
            {
                return (Color)GetValue(WarningTextColorProperty);
            }
            set
            {
                SetValue(WarningTextColorProperty, value);
            }
        }

        public Color WarningHightlightColor
        {
            get
            {
                return (Color)GetValue(WarningHightlightColorProperty);
            }
            set
            {
                SetValue(WarningHightlightColorProperty, value);
            }
        }

        /// <summary>
        /// Recomputes the colours whenever the binding context is replaced, in addition to the
        /// per-property path through the change handler.
        /// </summary>
        private void ColoredBox_BindingContextChanged(object sender, EventArgs e) {
            SetColor();
        }

        private void ColoredBox_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // With the null-conditional access, a null event argument or a null property name
            // matches none of the tests below, and the method then changes nothing.
            string propertyName = e?.PropertyName;
            // Any property whose name ends in "Color" re-runs SetColor, and that includes the
            // BackgroundColor that SetColor itself assigns. The re-entry stops because assigning a
            // bindable property its current value raises no PropertyChanged. Only names ending in
            // Color or ColorChangeable, plus the warning flags and the two background colours,
            // trigger a recompute here.
            if (propertyName?.EndsWith("Color") == true || propertyName?.EndsWith("ColorChangeable") == true || propertyName == "IsWarningEnabled"
                || propertyName == "IsWarningMessageEnabled" || propertyName == "IsWarningFrameEnabled"
                || propertyName == "BackgroundColorRegular" || propertyName == "BackgroundColorWarning")
            {
                // For example, setting WarningTextColor or IconGlyphColor also lands here, because
                // both names end in Color.
                SetColor();
            } else if (propertyName == "IconGlyph") {
                // IconGlyph ends in neither suffix, so it reaches this branch. The glyph goes
                // straight onto the image source without a full recolour.
                IconImageSource.Glyph = (string)GetValue(IconGlyphProperty);
            }
        }

        /// <summary>
        /// Recomputes all state-dependent colours from the current property values, and is public
        /// so callers can force a refresh. Worked case: frame on, WarningColor red,
        /// TopBorderColorChangeable false, TopBorderColor blue, the other three flags true. The top
        /// edge stays blue, the other three turn red, WarningGrid gets WarningHightlightColor and
        /// the view gets BackgroundColorWarning.
        /// </summary>
        public void SetColor()
        {
            // BatchBegin on the view, the strip and each border defers their redraw until the
            // matching BatchCommit at the end, so the several colour writes appear as one update
            // instead of passing through intermediate mixes.
            this.BatchBegin();
            WarningGrid.BatchBegin();
            TopBorderBox.BatchBegin();
            BottomBorderBox.BatchBegin();
            LeftBorderBox.BatchBegin();
            RightBorderBox.BatchBegin();

            // The strip's visibility follows IsWarningMessageEnabled exactly, regardless of the
            // frame flag.
            if (IsWarningMessageEnabled) {
                WarningGrid.IsVisible = true;
            } else {
                WarningGrid.IsVisible = false;
            }

            if (IsWarningFrameEnabled)
            {
                // WarningGrid's background is assigned only in this branch.
                WarningGrid.BackgroundColor = (Color)GetValue(WarningHightlightColorProperty);

                // Read once and reused for all four edges.
                Color warnColor = (Color)GetValue(WarningColorProperty);
                TopBorderBox.Color = TopBorderColorChangeable ? warnColor : (Color)GetValue(TopBorderColorProperty);
                BottomBorderBox.Color = BottomBorderColorChangeable ? warnColor : (Color)GetValue(BottomBorderColorProperty);
                LeftBorderBox.Color = LeftBorderColorChangeable ? warnColor : (Color)GetValue(LeftBorderColorProperty);
                RightBorderBox.Color = RightBorderColorChangeable ? warnColor : (Color)GetValue(RightBorderColorProperty);

                // This write can re-enter SetColor through the handler. The nested call computes
                // the same values, so its own BackgroundColor write changes nothing further.
                this.BackgroundColor = (Color)GetValue(BackgroundColorWarningProperty);
            }
            else {
                // With the frame off, every edge uses its own colour, whatever its ColorChangeable
                // flag says.
                TopBorderBox.Color = (Color)GetValue(TopBorderColorProperty);
                BottomBorderBox.Color = (Color)GetValue(BottomBorderColorProperty);
                LeftBorderBox.Color = (Color)GetValue(LeftBorderColorProperty);
                RightBorderBox.Color = (Color)GetValue(RightBorderColorProperty);

                this.BackgroundColor = (Color)GetValue(BackgroundColorRegularProperty);
            }

            // Commits in reverse order of the begins, so the borders and the strip close before
            // the outer view, and the outer batch ends last.
            TopBorderBox.BatchCommit();
            BottomBorderBox.BatchCommit();
            LeftBorderBox.BatchCommit();
            RightBorderBox.BatchCommit();
            WarningGrid.BatchCommit();
            this.BatchCommit();
        }
    }
}
