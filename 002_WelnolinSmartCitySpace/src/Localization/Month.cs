/*
 * Markup extension that returns the standalone month name for MonthNum in Lang through
 * Text.GetMonthByNum; numbers outside 1 to 12 give the INVALID key's text.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Localization
{
    public class Month : BindableObject, IMarkupExtension
    {
        public static readonly BindableProperty MonthNumProperty = BindableProperty
            .Create(nameof(MonthNum), typeof(int), typeof(Month), 0, BindingMode.OneWay);

        public int MonthNum { get => (int)GetValue(MonthNumProperty); set => SetValue(MonthNumProperty, value); }

        public Lan Lang { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider) => Text.GetMonthByNum(MonthNum, Lang);
    }
}
