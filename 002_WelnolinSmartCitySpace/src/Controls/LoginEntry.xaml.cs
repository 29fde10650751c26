/*
 * Provides a login input field that wraps an icon and a caller-supplied entry view, and switches
 * their look between valid and invalid visual states. Bindable properties hold the height, the
 * border and highlight colors for each state, the icon label and the entry view, so they can be
 * set or bound from markup. The constructor builds the markup-defined elements and then applies
 * the valid state. Callers later call SetValid(false) or SetValid() to change how validation is
 * shown.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(true)]
    public partial class LoginEntry : ContentView
    {
        #region Bindable properties
        /// <summary>
        /// Height defaults to 50; the float literal is cast so the stored default matches the
        /// Double return type.
        /// </summary>
        public static readonly BindableProperty EntryHeightProperty = BindableProperty.Create(propertyName: "EntryHeight", returnType: typeof(Double), declaringType: typeof(LoginEntry), defaultValue: (Double)50.0f);

        /// <summary>
        /// Each color comes as a pair, one for the valid look and one for the invalid look,
        /// matching the two state names SetValid switches between.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(propertyName: "BorderColor", returnType: typeof(Color), declaringType: typeof(LoginEntry), defaultValue: Color.FromHex("#CCC"));
        public static readonly BindableProperty BorderColorInvalidProperty = BindableProperty.Create(propertyName: "BorderColorInvalid", returnType: typeof(Color), declaringType: typeof(LoginEntry), defaultValue: Color.FromHex("FCC"));

        public static readonly BindableProperty HightlightColorProperty = BindableProperty.Create(propertyName: "HightlightColor", returnType: typeof(Color), declaringType: typeof(LoginEntry), defaultValue: Color.FromHex("EEE"));
        public static readonly BindableProperty HightlightColorInvalidProperty = BindableProperty.Create(propertyName: "HightlightColorInvalid", returnType: typeof(Color), declaringType: typeof(LoginEntry), defaultValue: Color.FromHex("FEE"));

        /// <summary>
        /// Both view properties default to null, so they stay empty until a consumer sets them.
        /// </summary>
        public static readonly BindableProperty IconLabelProperty = BindableProperty.Create(propertyName: "IconLabel", returnType: typeof(Label), declaringType: typeof(LoginEntry), defaultValue: null);

        public static readonly BindableProperty EntryProperty = BindableProperty.Create(propertyName: "Entry", returnType: typeof(View), declaringType: typeof(LoginEntry), defaultValue: null);
        #endregion
        public LoginEntry()
        {
            // Must run before SetValid, because it creates MainGrid, IconContentView and
            // EntryContentView, which SetValid passes to the state manager.
            InitializeComponent();

            SetValid();
        }

        /// <summary>
        /// The parameter defaults to true, so a bare SetValid() marks the control valid.
        /// </summary>
        public void SetValid(bool isValid = true)
        {

            string valid = isValid ? "Valid" : "Invalid";

            VisualStateManager.GoToState(MainGrid, valid);
            VisualStateManager.GoToState(IconContentView, valid);
            // Only the entry container gets the disabled prefix. For a disabled control with
            // isValid false, it goes to "DisabledInvalid" while the grid and icon go to "Invalid".
            // IsEnabled is read at call time, so the prefix reflects the state when SetValid runs.
            valid = (IsEnabled == false ? "Disabled" : "") + valid;
            VisualStateManager.GoToState(EntryContentView, valid);
        }

        #region dynamic Properties
        public double EntryHeight
        {
            get { return (double)GetValue(EntryHeightProperty); }
            set { SetValue(EntryHeightProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
        public Color BorderColorInvalid
        {
            get { return (Color)GetValue(BorderColorInvalidProperty); }
            set { SetValue(BorderColorInvalidProperty, value); }
        }

        public Color HightlightColor
        {
            get { return (Color)GetValue(HightlightColorProperty); }
            set { SetValue(HightlightColorProperty, value); }
        }
        public Color HightlightColorInvalid
        {
            get { return (Color)GetValue(HightlightColorInvalidProperty); }
            set { SetValue(HightlightColorInvalidProperty, value); }
        }
        public Label IconLabel
        {
            get { return (Label)GetValue(IconLabelProperty); }
            set { SetValue(IconLabelProperty, value); }
        }

        public View Entry
        {
            get { return (View)GetValue(EntryProperty); }

            // The setter only stores the view in the bindable property; this code does no layout
            // or placement itself.
            set
            {
                SetValue(EntryProperty, value);
            }
        }
        #endregion

    }

}
