/*
 * Binding converter that turns a TT value, or its name with or without a "TT." prefix, into text
 * in the current locale; values of any other type pass through unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Localization
{
    public class TextTypeToTextConverter : IValueConverter 
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string str)
            {
                // The prefix is removed so "TT.MONTH_MAY" resolves like "MONTH_MAY".
                if (str.StartsWith("TT."))
                {
                    str = str.Substring(3);
                }
                return Text.Get(str,Lan.CURRENT);
            }
            else if (value is TT tt)
            {
                return Text.Get(tt, Lan.CURRENT);
            }
            return value;
        }

        /// <summary>
        /// Converting back is not reversible, so it always returns the WELNOLIN key.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return TT.WELNOLIN;
        }
    }
}
