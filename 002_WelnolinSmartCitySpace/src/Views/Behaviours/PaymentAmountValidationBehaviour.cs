/*
 * Applies the same payment-amount check to a FloatingLabelEntry, but accepts any parsed amount
 * above zero and colours the text with the default colour or red instead of bindable colours. The
 * ValidationMessageLabel attached property is again read from the behaviour instance. The label is
 * hidden on attach, shown while the text is invalid, and its text is reported as
 * ValidationMessage.
 */
using Welnolin.SmartCitySpace.Controls;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views.Behaviours
{
    public class PaymentAmountValidationBehaviour : Behavior<FloatingLabelEntry>, IValidationBehavior
    {
        public static readonly BindableProperty ValidationMessageLabelProperty = BindableProperty.CreateAttached("ValidationMessageLabel", typeof(Label), typeof(PaymentAmountValidationBehaviour), null);
        private Label label;
        private FloatingLabelEntry entry;

        protected override void OnAttachedTo(FloatingLabelEntry entry)
        {
            this.entry = entry;
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
            // Only this captured reference feeds ValidationMessage; the change handler reads the
            // property again on each change.
            label = this.GetValue(ValidationMessageLabelProperty) as Label;
            if (label != null)
            {
                label.IsVisible = false;
            }

        }

        protected override void OnDetachingFrom(FloatingLabelEntry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            bool isValid = GetIsValid(args.NewTextValue);
            ((Entry)sender).TextColor = isValid ? Color.Default : Color.Red;
            var _validationLabel = this.GetValue(ValidationMessageLabelProperty) as Label;
            if (_validationLabel != null)
            {
                _validationLabel.IsVisible = !isValid;
            }
        }

        /// <summary>
        /// Checks the entry's current text again on each read, so it needs the behaviour to have
        /// been attached.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return GetIsValid(entry.Text);
            }
        }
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
        /// Any parsed amount strictly above zero passes, so "0.01" is valid and "0" is not. Parse
        /// failures and exceptions give false.
        /// </summary>
        private bool GetIsValid(string value)
        {

            try
            {
                decimal _val = 0;
                if (Parsers.TryParseDecimal(value, out _val))
                {
                    return _val > decimal.Zero;
                }
            }
            catch (System.Exception)
            {
            }
            return false;
        }

    }
}
