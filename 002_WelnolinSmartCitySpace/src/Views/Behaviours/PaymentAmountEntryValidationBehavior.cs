/*
 * Checks an Entry as a payment amount of at least 1, recolouring the text on each change and
 * reporting the result through IValidationBehavior. A Label attached through
 * ValidationMessageLabel is hidden on attach and shown whenever the current text is invalid, so
 * its text serves as the message. IsValid checks the entry's current text again each time it is
 * read, which needs the behaviour to have been attached.
 */
using Welnolin.SmartCitySpace.Controls;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views.Behaviours
{
    public class PaymentAmountEntryValidationBehavior : Behavior<Entry>, IValidationBehavior
    {
        /// <summary>
        /// Read from the behaviour itself, not from the entry, so it has to be set on the behaviour
        /// instance. The static Get and Set helpers work on whatever object they are given.
        /// </summary>
        public static readonly BindableProperty ValidationMessageLabelProperty = BindableProperty.CreateAttached("ValidationMessageLabel", typeof(Label), typeof(PaymentAmountEntryValidationBehavior), null);
        private Label label;
        private Entry entry;

        protected override void OnAttachedTo(Entry entry)
        {
            this.entry = entry;
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
            // Captured once for ValidationMessage. A label set later is still toggled by the
            // change handler, which reads the property again on each change, but ValidationMessage
            // stays empty.
            label = this.GetValue(ValidationMessageLabelProperty) as Label;
            if (label != null)
            {
                label.IsVisible = false;
            }

        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            bool isValid = GetIsValid(args.NewTextValue);
            ((Entry)sender).TextColor = isValid ? TextColor : InvalidTextColor;
            var _validationLabel = this.GetValue(ValidationMessageLabelProperty) as Label;
            if (_validationLabel != null)
            {
                _validationLabel.IsVisible = !isValid;
            }
        }

        public bool IsValid
        {
            get
            {
                return GetIsValid(entry.Text);
            }
        }
        /// <summary>
        /// Returns the label text whatever the current validity, so the text only applies when
        /// IsValid is false.
        /// </summary>
        public string ValidationMessage
        {
            get
            {
                if (label == null)
                {
                    return string.Empty;
                }
                return label.Text;
            }
        }

        public static Label GetValidationMessageLabel(BindableObject view)
        {
            return (Label)view.GetValue(ValidationMessageLabelProperty);
        }

        public static void SetValidationMessageLabel(BindableObject view, Label value)
        {
            view.SetValue(ValidationMessageLabelProperty, value);
        }
        /// <summary>
        /// Any value the parser rejects, and any exception it throws, counts as invalid. Parsed
        /// values pass from 1 upward, so "1" and "12.50" pass while "0.99" fails.
        /// </summary>
        private bool GetIsValid(string value)
        {

            try
            {
                decimal _val = 0;
                if (Parsers.TryParseDecimal(value, out _val))
                {
                    return _val >= decimal.One;
                }
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            propertyName: "TextColor",
            returnType: typeof(Color),
            declaringType: typeof(PaymentAmountEntryValidationBehavior),
            defaultValue: Color.DarkGray,
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty InvalidTextColorProperty = BindableProperty.Create(
            propertyName: "InvalidTextColor",
            returnType: typeof(Color),
            declaringType: typeof(PaymentAmountEntryValidationBehavior),
            defaultValue: Color.OrangeRed,
            defaultBindingMode: BindingMode.TwoWay);

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public Color InvalidTextColor
        {
            get { return (Color)GetValue(InvalidTextColorProperty); }
            set { SetValue(InvalidTextColorProperty, value); }
        }
    }
}
