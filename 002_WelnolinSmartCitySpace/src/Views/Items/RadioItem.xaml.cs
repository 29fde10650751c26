/*
 * A view that pairs a text label with an icon whose glyph shows a checked flag; setting IsChecked
 * swaps the icon between two settable glyph strings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Items
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadioItem : ContentView
    {
        private bool isChecked = false;

        public RadioItem()
        {
            this.InitializeComponent();
            CheckedGlyph = "\uf14a";
            UncheckedGlyph = "\uf0c8";
        }
        /// <summary>
        /// Reads and writes the label's Text directly, so this view keeps no separate copy of the
        /// text.
        /// </summary>
        public string LabelText
        {
            get { return this.label.Text; }
            set { this.label.Text = value; }
        }
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                // The glyphs are read only here, so changing CheckedGlyph or UncheckedGlyph later
                // shows only after IsChecked is set again.
                icon.Glyph = (isChecked == true ? this.CheckedGlyph : this.UncheckedGlyph);
            }
        }
        public string CheckedGlyph { get; set; }
        public string UncheckedGlyph { get; set; }
    }
}
