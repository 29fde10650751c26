/*
 * A Xamarin.Forms picker lists eight color names and publishes the color at the chosen index
 * through the bindable SelectedColor property.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
namespace Welnolin.SmartCitySpace.Views.Designer
{
    public class ColorPicker : Picker
    {
        readonly List<Color> colors = new List<Color> { Color.Accent, Color.Red, Color.Green, Color.Blue, Color.Yellow, Color.Purple, Color.LightGray, Color.LightPink };
        /// <summary>
        /// Must stay in the same order as colors, because one index reads both lists.
        /// </summary>
        readonly List<string> colorStr = new List<string> { "Accent", "Red", "Green", "Blue", "Yellow", "Purple", "LightGray", "LightPink" };
        public ColorPicker()
        {
            ItemsSource = colorStr;
            SelectedIndexChanged += ColorPicker_SelectedIndexChanged;
        }
        void ColorPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is chosen; then SelectedColor keeps its previous
            // value.
            if (SelectedIndex < 0 || SelectedIndex >= colors.Count)
                return;
            SelectedColor = colors[SelectedIndex];
        }
        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }
        /// <summary>
        /// Defaults to Color.Accent, the first list entry.
        /// </summary>
        public static readonly BindableProperty SelectedColorProperty =
            BindableProperty.Create("SelectedColor", typeof(Color), typeof(ColorPicker), Color.Accent, BindingMode.OneWay);
    }
}
