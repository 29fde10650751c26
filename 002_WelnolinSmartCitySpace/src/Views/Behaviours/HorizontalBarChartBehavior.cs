/*
 * Sizes and colours the rows of a horizontal bar chart made from a BindableStackLayout's item
 * views. When the behaviour is attached, it recalculates at once and again each time the layout
 * raises ItemsSourceChanged. Each pass finds a named Grid in every child and reads a number from
 * that grid's BindingContext by reflection. The chosen column gets that width in star units, and
 * every other column gets the remainder out of 100. A second pass paints a named bar element in
 * each child, cycling through the colours parsed from Colors.
 */
using Welnolin.SmartCitySpace.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views.Behaviours
{
    public class HorizontalBarChartBehavior : Behavior<BindableStackLayout>
    {
        /// <summary>
        /// Index of the column that takes the bar's width; every other column in the grid takes the
        /// remainder. Defaults to 0.
        /// </summary>
        public static readonly BindableProperty GridColumnIndexProperty = BindableProperty.Create(nameof(GridColumnIndex), typeof(int), typeof(HorizontalBarChartBehavior), 0, BindingMode.TwoWay);
        /// <summary>
        /// Name of a property on each grid's BindingContext that holds the bar length, read through
        /// GetPropValue.
        /// </summary>
        public static readonly BindableProperty WidthPercentagePropertyNameProperty = BindableProperty.Create(nameof(WidthPercentagePropertyName), typeof(string), typeof(HorizontalBarChartBehavior), null, BindingMode.TwoWay);
        public static readonly BindableProperty ChartGridNameProperty = BindableProperty.Create(nameof(ChartGridName), typeof(string), typeof(HorizontalBarChartBehavior), null, BindingMode.TwoWay);
        public static readonly BindableProperty BarElementNameProperty = BindableProperty.Create(nameof(BarElementName), typeof(string), typeof(HorizontalBarChartBehavior), null, BindingMode.TwoWay);
        public static readonly BindableProperty ColorsProperty = BindableProperty.Create(nameof(Colors), typeof(string), typeof(HorizontalBarChartBehavior), null, BindingMode.TwoWay);

        /// <summary>
        /// Set on attach and cleared on detach; Recalculate reads its Children, so it can only run
        /// while the behaviour is attached.
        /// </summary>
        private BindableStackLayout _StackLayout = null;


        public int GridColumnIndex
        {
            get
            {
                return (int)GetValue(GridColumnIndexProperty);
            }
            set
            {
                SetValue(GridColumnIndexProperty, value);
            }
        }
        public string WidthPercentagePropertyName
        {
            get
            {
                return (string)GetValue(WidthPercentagePropertyNameProperty);
            }
            set
            {
                SetValue(WidthPercentagePropertyNameProperty, value);
            }
        }
        public string ChartGridName
        {
            get
            {
                return (string)GetValue(ChartGridNameProperty);
            }
            set
            {
                SetValue(ChartGridNameProperty, value);
            }
        }
        public string BarElementName
        {
            get
            {
                return (string)GetValue(BarElementNameProperty);
            }
            set
            {
                SetValue(BarElementNameProperty, value);
            }
        }


        public string Colors
        {
            get
            {
                return (string)GetValue(ColorsProperty);
            }
            set
            {
                SetValue(ColorsProperty, value);
            }
        }

        protected override void OnAttachedTo(BindableStackLayout bindable)
        {
            _StackLayout = bindable;
            _StackLayout.ItemsSourceChanged += _StackLayout_ItemsSourceChanged;
            Recalculate();
        }

        private void _StackLayout_ItemsSourceChanged(object sender, EventArgs e)
        {
            Recalculate();
        }

        protected override void OnDetachingFrom(BindableStackLayout bindable)
        {
            bindable.ItemsSourceChanged -= _StackLayout_ItemsSourceChanged;
            _StackLayout = null;
        }

        /// <summary>
        /// First sets column widths, then bar colours. Children with no named grid are skipped, and
        /// children with no named bar still advance the colour index.
        /// </summary>
        private void Recalculate()
        {
            var _children = _StackLayout.Children;
            foreach (View item in _children)
            {
                Grid targetGrid = null;
                // A failed lookup is treated like a missing grid, so that child's columns stay as
                // they were.
                try
                {
                    targetGrid = item.FindByName<Grid>(ChartGridName);
                }
                catch (Exception)
                {

                }
                if (targetGrid != null)
                {
                    var _bc = targetGrid.BindingContext;
                    // Stays 0 when the BindingContext is null, the property value is null or the
                    // text does not parse; the clamps below then turn it into a width of 1.
                    double _width = 0;
                    if (_bc != null)
                    {
                        var _widthPercentageStr = GetPropValue(_bc, WidthPercentagePropertyName);
                        if (_widthPercentageStr != null)
                        {
                            double.TryParse(_widthPercentageStr.ToString(), out _width);
                        }
                    }
                    // Values up to 1 are read as fractions and scaled to percent, so 0.35 becomes
                    // 35 and exactly 1 becomes 100, while 42 stays 42.
                    if (_width <= 1)
                    {
                        _width = _width * 100;
                    }
                    // An empty bar still shows a sliver: 0 scales to 0, becomes 1 here, and the
                    // other columns get 99.
                    if (_width <= 0)
                    {
                        _width = 1;
                    }
                    // With width 35 and GridColumnIndex 0 in a two-column grid, column 0 gets 35*
                    // and column 1 gets 65*.
                    for (int i = 0; i < targetGrid.ColumnDefinitions.Count; i++)
                    {
                        var columnDef = targetGrid.ColumnDefinitions[i];
                        if (i == GridColumnIndex)
                        {
                            columnDef.Width = new GridLength(_width, GridUnitType.Star);
                        }
                        else
                        {
                            columnDef.Width = new GridLength(100 - _width, GridUnitType.Star);
                        }
                    }
                }
            }
            // Wraps to 0 after the last colour, so with three colours, five children get colours
            // 0, 1, 2, 0 and 1.
            int j = 0;
            // ColorsList is parsed again on every read, including the reads inside this loop. It
            // holds Color.Accent when Colors is blank, so this branch is skipped only when every
            // listed entry fails to convert.
            if (ColorsList.Count > 0)
            {
                foreach (View item in _children)
                {
                    try
                    {
                        var _bar = item.FindByName<View>(BarElementName);
                        if (_bar != null)
                        {
                            _bar.BackgroundColor = ColorsList[j];
                        }
                    }
                    catch (Exception)
                    {

                    }
                    j++;
                    if (j >= ColorsList.Count)
                    {
                        j = 0;
                    }
                }
            }
        }
        public static object GetPropValue(object src, string propName)
        {
            return src.GetType().GetProperty(propName).GetValue(src, null);
        }


        /// <summary>
        /// Splits Colors on commas, semicolons, newlines and pipes, then converts each piece with
        /// ColorTypeConverter. Pieces that fail to convert are silently dropped, so
        /// "#FF0000,zzz,00FF00" yields two colours.
        /// </summary>
        public List<Color> ColorsList
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Colors))
                {
                    return new List<Color>() { Color.Accent };
                }
                var result = new List<Color>();
                var _colors = Colors.Split(new char[] { ',', ';', '\n', '|' });
                ColorTypeConverter _ctc = new ColorTypeConverter();
                foreach (var item in _colors)
                {
                    try
                    {
                        var _colorString = item;
                        // Bare hex such as FF8800 gets a leading #. Pieces are not trimmed, so "
                        // FF8800" fails the hex test and goes to the converter unchanged.
                        if (OnlyHexInString(_colorString) && !_colorString.StartsWith("#"))
                        {
                            _colorString = $"#{_colorString}";
                        }
                        var _col = (Color)_ctc.ConvertFromInvariantString(_colorString);
                        result.Add(_col);
                    }
                    catch (Exception)
                    {

                    }
                }
                return result;
            }
        }

        /// <summary>
        /// True only when the whole string is one run of hex digits, for example "1A2b" but not
        /// "#1A2b", "12 34" or an empty string.
        /// </summary>
        public bool OnlyHexInString(string test)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(test, @"\A\b[0-9a-fA-F]+\b\Z");
        }
    }
}
