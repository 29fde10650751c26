/*
 * Draws a decimal value as a row of per-digit labels inside DigitStack, using a fixed number of
 * integer and fraction digits and an optional separator. The digit counts are set through the
 * constructor, the properties or SetNewDimentions, which also cache the power of ten for the
 * integer width. ShowValue stores the value and calls Render, which rebuilds every child of
 * DigitStack from scratch. Values too large for the integer width are shown as all nines, and
 * named resource styles decide how each digit looks.
 */
using System;
using System.Globalization;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TooltipView : ContentView
    {
        byte IntegerDigitsNum;
        byte FractionDigitsNum;

        /// <summary>
        /// Cached 10^IntegerDigitsNum, used by Render as the exclusive upper bound for the integer
        /// part's magnitude.
        /// </summary>
        long IntegerDigits10Pow;
        long FractionDigits10Pow;
        char? SeparatorChar;
        /// <summary>
        /// Value last passed to ShowValue, kept so that any later call to Render redraws it with
        /// the current digit counts.
        /// </summary>
        decimal LastValue;

        public TooltipView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Changing any of these properties only recomputes the cached powers; nothing is redrawn
        /// until Render, ShowValue or SetNewDimentions runs.
        /// </summary>
        public byte IntegerPartNum
        {
            get { return IntegerDigitsNum; }
            set
            {
                IntegerDigitsNum = value;
                NewDimensions(IntegerDigitsNum, FractionDigitsNum, SeparatorChar);
            }
        }

        public byte FractionPartNum
        {
            get { return FractionDigitsNum; }
            set
            {
                FractionDigitsNum = value;
                NewDimensions(IntegerDigitsNum, FractionDigitsNum, SeparatorChar);
            }
        }

        public char? Separator
        {
            get { return SeparatorChar; }
            set
            {
                SeparatorChar = value;
                NewDimensions(IntegerDigitsNum, FractionDigitsNum, SeparatorChar);
            }
        }


        /// <summary>
        /// Only the fields are set here, before the XAML is loaded, and nothing is rendered until a
        /// value is shown.
        /// </summary>
        public TooltipView(byte IntegerPartLen, byte FractionPartLen, char? SeparatorChar = null)
        {
            NewDimensions(IntegerPartLen, FractionPartLen, SeparatorChar);
            InitializeComponent();
        }

        /// <summary>
        /// Redraws LastValue at once, so the new widths apply without calling ShowValue again.
        /// </summary>
        public void SetNewDimentions(byte IntegerPartLen, byte FractionPartLen, char? SeparatorChar = null)
        {
            NewDimensions(IntegerPartLen, FractionPartLen, SeparatorChar);
            Render();
        }

        private void NewDimensions(byte IntegerPartLen, byte FractionPartLen, char? SeparatorChar = null)
        {
            IntegerDigitsNum = IntegerPartLen;
            FractionDigitsNum = FractionPartLen;
            this.SeparatorChar = SeparatorChar;

            // Repeated multiplication gives 10^n, for example 1000 for a width of 3.
            long CurrentDigitsPow = 1;
            for (byte DigitNum = 0; DigitNum < IntegerPartLen; DigitNum++)
            { CurrentDigitsPow *= 10; }
            IntegerDigits10Pow = CurrentDigitsPow;

            CurrentDigitsPow = 1;
            for (byte DigitNum = 0; DigitNum < FractionPartLen; DigitNum++)
            { CurrentDigitsPow *= 10; }
            FractionDigits10Pow = CurrentDigitsPow;
        }

        public void ShowValue(decimal value)
        {
            LastValue = value;
            Render();
        }

        public void Render()
        {
            DigitStack.Children.Clear();
            byte IntPartLen = IntegerDigitsNum;
            byte FracPartLen = FractionDigitsNum;
            long IntPart;
            string IntPartString, FracPartString;
            bool RenderZeroes = true;

            try
            {
                // Casting a decimal to int throws OverflowException outside the int range, and the
                // catch below handles that the same way as too many digits.
                IntPart = (int)LastValue;
                // The D format pads with leading zeros to at least the width, for example 7 with
                // width 3 becomes "007".
                IntPartString = Math.Abs(IntPart).ToString($"D{IntPartLen}");

                // With width 3, a value of 1234 fails this check because 1234 >= 1000, so it is
                // drawn as "999".
                if (Math.Abs(IntPart) >= IntegerDigits10Pow) { throw new OverflowException(); }

                string LastValueString = LastValue.ToString(CultureInfo.InvariantCulture);
                int DotIndex = LastValueString.IndexOf('.');
                // Digits are copied from the invariant text, so 3.14159 with two fraction digits
                // shows "14", which is truncation rather than rounding.
                if (DotIndex >= 0) { FracPartString = LastValueString.Substring(DotIndex + 1); }
                else { FracPartString = "0"; }
                FracPartString = FracPartString.PadRight(FracPartLen, '0');
            }
            catch (OverflowException )
            {
                // On overflow, every integer and fraction position is filled with '9'.
                IntPartString = new string('9', IntPartLen);
                FracPartString = new string('9', FracPartLen);
            }

                // The sign comes from LastValue itself, so -0.5 still gets a minus sign even
                // though its integer part is 0.
                if (LastValue < 0)
                {
                    Label signLabel = new Label() { Text = "-" };
                    SetLabelStyleIfExists(signLabel, "IntegerDigit");

                    DigitStack.Children.Add(signLabel);
                }

                for (int DigitCounter = 0; DigitCounter < IntPartLen; DigitCounter++)
                {
                    char CurrentDigitChar = IntPartString[DigitCounter];
                    // Leading zeros keep the EmptyDigit style until the first nonzero digit: "007"
                    // gives two EmptyDigit labels, then one IntegerDigit label.
                    if (CurrentDigitChar != '0') { RenderZeroes = false; }

                    Frame digitFrame = new Frame();
                    Label digitLabel = new Label() { Text = CurrentDigitChar.ToString() };
                    SetLabelStyleIfExists(digitLabel, (RenderZeroes) ? "EmptyDigit" : "IntegerDigit");

                    digitFrame.Content = digitLabel;
                    DigitStack.Children.Add(digitFrame);
                }

                // Unlike the digits, the sign and the separator are added as bare labels without a
                // Frame.
                if (SeparatorChar != null)
                {
                    Label digitLabel = new Label() { Text = SeparatorChar?.ToString() };
                    SetLabelStyleIfExists(digitLabel, "IntegerDigit");

                    DigitStack.Children.Add(digitLabel);
                }

                for (int DigitCounter = 0; DigitCounter < FracPartLen; DigitCounter++)
                {
                    char CurrentDigitChar = FracPartString[DigitCounter];

                    Frame digitFrame = new Frame();
                    Label digitLabel = new Label() { Text = CurrentDigitChar.ToString() };
                    SetLabelStyleIfExists(digitLabel, "FractionDigit");

                    digitFrame.Content = digitLabel;
                    DigitStack.Children.Add(digitFrame);
                }
        }

        private void SetLabelStyleIfExists(Label label, string dynamicStyleName)
        {
            // The style is applied only when the resource under this name is a Style, and any
            // other kind of value leaves the label unchanged.
            var lookup = Resources[dynamicStyleName];

            if (lookup is Style stylefound)
            {
                label.Style = stylefound;
            }
        }

    }
}
