/*
 * Shows one RadioItem per element of ItemsSource inside the layout and keeps at most one of them
 * checked. The ItemsSource change callback rebuilds the whole list; each item gets its own tap
 * handler that checks the tapped item, unchecks its siblings and writes the tapped position back
 * to SelectedIndex. Item labels come from INamedEntity.Name when the element implements it, and
 * from ToString otherwise. The glyph values are copied into each item only when the list is built.
 */
using Welnolin.SmartCitySpace.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.TizenSpecific;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Items
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadioList : ContentView
    {

        public static BindableProperty CheckedGlyphProperty = BindableProperty.Create("CheckedGlyph", typeof(string), typeof(RadioList), "\uf111", Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
        public static BindableProperty UncheckedGlyphProperty = BindableProperty.Create("UncheckedGlyph", typeof(string), typeof(RadioList), "\uf111", Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
        /// <summary>
        /// Defaults to two-way binding, and assigning a new sequence runs OnItemsSourceChanged,
        /// which rebuilds every RadioItem.
        /// </summary>
        public static BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(RadioList), null, Xamarin.Forms.BindingMode.TwoWay, null, OnItemsSourceChanged);
        public static BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(int), typeof(RadioList), -1, Xamarin.Forms.BindingMode.TwoWay, null, OnSelectedIndexChanged);

        public string CheckedGlyph
        {
            get
            {
                return (string)GetValue(CheckedGlyphProperty);
            }
            set
            {
                SetValue(CheckedGlyphProperty, value);
            }
        }

        public string UncheckedGlyph
        {
            get
            {
                return (string)GetValue(UncheckedGlyphProperty);
            }
            set
            {
                SetValue(UncheckedGlyphProperty, value);
            }
        }

        public IEnumerable ItemsSource
        {
            get
            {
                return (IEnumerable)GetValue(ItemsSourceProperty);
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }
        public int SelectedIndex
        {
            get
            {
                return (int)GetValue(SelectedIndexProperty);
            }
            set
            {
                SetValue(SelectedIndexProperty, value);
            }
        }

        public RadioList()
        {
            InitializeComponent();
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var picker = bindable as RadioList;
            // Clearing first stops items from a previous source piling up. With a null source the
            // list simply stays empty.
            picker.layout.Children.Clear();
            if (newvalue != null)
                foreach (var item in (IEnumerable)newvalue)
                {
                    var radioButton = new RadioItem();
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.NumberOfTapsRequired = 1;
                    // The handler captures the owning RadioList. Its sender is the RadioItem that
                    // was tapped, because the recognizer is attached to that item.
                    tapGestureRecognizer.Tapped += (s, e) =>
                    {
                        (s as RadioItem).IsChecked = true;
                        // The position in the layout matches the enumeration order of the source,
                        // because items are added in that order. Tapping the third item sets
                        // SelectedIndex to 2, and that value flows back through the two-way
                        // binding.
                        picker.SelectedIndex = picker.layout.Children.IndexOf(s as RadioItem);

                        foreach (var child in picker.layout.Children)
                        {
                            // Every other child is unchecked so that only the tapped item stays
                            // checked.
                            if (!child.Equals(s))
                            {
                                (child as RadioItem).IsChecked = false;
                            }
                        }
                    };
                    radioButton.GestureRecognizers.Add(tapGestureRecognizer);
                    // Elements that implement INamedEntity show their Name. Anything else falls
                    // back to ToString.
                    if (item is INamedEntity)
                    {
                        radioButton.LabelText = (item as INamedEntity).Name;
                    }
                    else
                    {
                        radioButton.LabelText = item.ToString();
                    }
                    // These are copied once here. Changing CheckedGlyph or UncheckedGlyph later
                    // only reaches items built by a later ItemsSource change.
                    radioButton.CheckedGlyph = picker.CheckedGlyph;
                    radioButton.UncheckedGlyph = picker.UncheckedGlyph;
                    picker.layout.Children.Add(radioButton);
                }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        private static void OnSelectedIndexChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }
    }
}
