/*
 * Checks an Entry's text as a decimal number on each change, recolouring the entry and raising one
 * of three events. Text that is blank after trimming raises OnValidationEmpty and leaves the
 * colour alone. Otherwise Parsers.TryParseDecimal chooses between InvalidTextColor with
 * OnValidationFailed and TextColor with OnValidationPass.
 */
using System;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views.Behaviours
{
    public class NumericValidationBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Each event handler receives the entry as sender and the original change arguments.
        /// </summary>
        public event EventHandler OnValidationPass;
        public event EventHandler OnValidationFailed;
        public event EventHandler OnValidationEmpty;

        /// <summary>
        /// Colour applied when the text parses; it defaults to dark gray, and InvalidTextColor
        /// defaults to orange-red.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            propertyName: "TextColor",
            returnType: typeof(Color),
            declaringType: typeof(NumericValidationBehavior),
            defaultValue: Color.DarkGray,
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty InvalidTextColorProperty = BindableProperty.Create(
            propertyName: "InvalidTextColor",
            returnType: typeof(Color),
            declaringType: typeof(NumericValidationBehavior),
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

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            if (args == null)
            {
                return;
            }
            // Surrounding whitespace is removed before parsing, so " 12.5 " is checked as "12.5".
            var input = (args?.NewTextValue ?? "").Trim();
            if (string.IsNullOrWhiteSpace(input))
            {
                // The colour is not reset, so a field cleared after invalid input keeps
                // InvalidTextColor until a later value parses.
                OnValidationEmpty?.Invoke(sender, args);
                return;
            }
            decimal _val;
            if (!Parsers.TryParseDecimal(input, out _val))
            {
                ((Entry)sender).TextColor = InvalidTextColor;
                OnValidationFailed?.Invoke(sender, args);

                return;
            }
            ((Entry)sender).TextColor = TextColor;
            OnValidationPass?.Invoke(sender, args);
        }
    }
}
