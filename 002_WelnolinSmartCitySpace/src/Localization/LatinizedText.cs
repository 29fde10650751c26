/*
 * Markup extension and static helper that latinize text with Latinizer.Simple when Latinize() on
 * the language is true, and return the text unchanged otherwise.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Localization
{
    public class LatinizedText : BindableObject, IMarkupExtension
    {
        public static BindableProperty TextProperty = BindableProperty
            .Create(nameof(Text), typeof(string), typeof(LatinizedText), null, BindingMode.OneWay);

        public  string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public static string GetLatinizedText(string text, Lan lan = Lan.CURRENT)
        {
            // CURRENT becomes Text.Locale; inside this class Text is the bound property, so the
            // static class is written as Localization.Text.
            if (lan == Lan.CURRENT) { lan = Localization.Text.Locale; }
            if (lan.Latinize()) { return Latinizer.Simple(text); }
            return text;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Localization.Text.Locale.Latinize()) { return Latinizer.Simple(Text); }
            return Text;
        }
    }
}
