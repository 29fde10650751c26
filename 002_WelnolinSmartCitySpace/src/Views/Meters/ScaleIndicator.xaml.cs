/*
 * Shows a decimal as a row of boxed digit labels inside DigitStack. NewDimensions stores how many
 * integer and fraction boxes there are, plus the power of ten each part can hold. Render rebuilds
 * every box from LastValue, which ShowValue or Value sets. The dimension properties only store
 * sizes, so a change appears at the next Render.
 */
using System;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Meters {

	[XamlCompilation(XamlCompilationOptions.Compile)]
	[DesignTimeVisible(true)]
	public partial class ScaleIndicator : ContentView {

		int IntegerDigitsNum;
		int FractionDigitsNum;
		/// <summary>
		/// 10 raised to the box count, e.g. 1000 for three integer boxes; a magnitude at or above
		/// it does not fit.
		/// </summary>
		long IntegerDigits10Pow;
		long FractionDigits10Pow;
		char? SeparatorChar;
		decimal LastValue;


		public ScaleIndicator() {  //по умолчанию, то, что в XAML
			InitializeComponent();
		}

		public int IntegerPartNum {
			get { return IntegerDigitsNum; }
			set {
				IntegerDigitsNum = value;
				NewDimensions(IntegerDigitsNum, FractionDigitsNum, SeparatorChar);
			}
		}

		public int FractionPartNum {
			get { return FractionDigitsNum; }
			set {
				FractionDigitsNum = value;
				NewDimensions(IntegerDigitsNum, FractionDigitsNum, SeparatorChar);
			}
		}

		public char? Separator {
			get { return SeparatorChar; }
			set {
				SeparatorChar = value;
				NewDimensions(IntegerDigitsNum, FractionDigitsNum, SeparatorChar);
			}
		}

		public ScaleIndicator(byte IntegerPartLen, byte FractionPartLen, char? SeparatorChar=null) {
			NewDimensions(IntegerPartLen, FractionPartLen, SeparatorChar);
			// Render must come after InitializeComponent, which creates DigitStack.
			InitializeComponent();
			Render();
		}

		public void SetNewDimentions(int IntegerPartLen, int FractionPartLen, char? SeparatorChar = null) {
			NewDimensions(IntegerPartLen, FractionPartLen, SeparatorChar);
			Render();
		}

		void NewDimensions(int IntegerPartLen, int FractionPartLen, char? SeparatorChar = null) {
			IntegerDigitsNum = IntegerPartLen;
			FractionDigitsNum = FractionPartLen;
			this.SeparatorChar = SeparatorChar;

			long power = 1;
			for (byte j = 0; j < IntegerPartLen; j++) {
				power *= 10;
			}
			IntegerDigits10Pow = power;

			power = 1;
			for (byte j = 0; j < FractionPartLen; j++) {
				power *= 10;
			}
			FractionDigits10Pow = power;
		}

		public decimal Value {
			get { return LastValue; }
			set { ShowValue(value); }
		}

		public void ShowValue(decimal value) {
			LastValue = value;
			Render();
		}

		public void Render() {
			DigitStack.Children.Clear();

			int i;

			int maxIntDigitsNum = IntegerDigitsNum;
			int maxFractDigitsNum = FractionDigitsNum;

			String MinorDigits, MajorDigits;
			try {
				// The cast throws OverflowException past the int range, which ends in the
				// all-nines branch. D pads with zeros: 12 in three boxes gives "012".
				long MajorValue = (int)Math.Abs(LastValue);
				MajorDigits = MajorValue.ToString("D" + maxIntDigitsNum.ToString());

				if (MajorValue >= IntegerDigits10Pow) throw new OverflowException();
				if (LastValue < 0) {
					// The minus sign takes the first box, so the magnitude must fit in the rest.
					if (MajorValue >= IntegerDigits10Pow / 10) throw new OverflowException();
					MajorDigits = "-" + MajorDigits.Substring(1);
				}

				// The culture may print a comma, so it is normalised first. Fraction digits come
				// from the text: 12.5 gives "5", padded to "50" for two boxes. Digits past the box
				// count are cut off, not rounded.
				String s = LastValue.ToString()?.Replace(',', '.');
				int dotPos = s.IndexOf('.');
				if (dotPos >= 0) {
					MinorDigits = s.Substring(dotPos + 1);
				} else {
					MinorDigits = "0";
				}
				MinorDigits = MinorDigits.PadRight(maxFractDigitsNum, '0');
			} catch (OverflowException) {
				// Any overflow shows the largest value the boxes hold, e.g. 999 and 99.
				MajorDigits = new String('9', maxIntDigitsNum);
				MinorDigits = new String('9', maxFractDigitsNum);
			}

			// Leading zeros get EmptyDigit until the first other character. A minus sign also ends
			// the run, so "-07" styles every box as IntegerDigit.
			bool EmptyHighDigit = true;

			for (i = 0; i < maxIntDigitsNum; i++) {
				char digit = MajorDigits[i];
				if (digit != '0') EmptyHighDigit=false;
				Frame DigitView = new Frame() {
					Content = new Label() {
						Text=digit.ToString()
					}
				};
				SetLabelStyleIfExists((Label)DigitView.Content, EmptyHighDigit ? "EmptyDigit" : "IntegerDigit");
				DigitStack.Children.Add(DigitView);
			}

			// The separator is an unframed label between the two parts; null puts the parts side
			// by side.
			if (SeparatorChar != null) {
				Label Ch = new Label() {
					Text=SeparatorChar?.ToString()
				};
				SetLabelStyleIfExists(Ch, "IntegerDigit");
				DigitStack.Children.Add(Ch);
			}

			for (i = 0; i < maxFractDigitsNum; i++) {
				char digit = MinorDigits[i];
				Frame DigitView = new Frame() {
					Content = new Label() {
						Text=digit.ToString()
					}
				};
				SetLabelStyleIfExists((Label)DigitView.Content, "FractionDigit");
				DigitStack.Children.Add(DigitView);
			}
		}

		/// <summary>
		/// Looks only in this view's Resources; a missing key or a non-Style value leaves the label
		/// unstyled.
		/// </summary>
		private void SetLabelStyleIfExists(Label label, string dynamicStyleName) {
			object resourceObject;
			Resources.TryGetValue(dynamicStyleName, out resourceObject);
			if(resourceObject is Style) {
				label.Style = (Style)resourceObject;
			}
		}
	}
}
