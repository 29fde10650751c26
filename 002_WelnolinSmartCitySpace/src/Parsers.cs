/*
 * Parsing helpers: culture-independent decimal parsing that accepts a comma or dot separator,
 * mapping of fixed server labels for billing type and metering unit to localized texts through
 * `Text.Get` with `Lan.CURRENT`, and hex color parsing that falls back to gray.
 */
using Welnolin.SmartCitySpace.Localization;
using System;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace
{
    public static class Parsers
    {
        public static bool TryParseDecimal(this string stringDecimal, out decimal decimalVal)
        {
            return ParseDecimal(stringDecimal, out decimalVal);
        }

        public static bool ParseDecimal(string stringDecimal, out decimal decimalVal)
        {
            if (stringDecimal == null)
            {
                decimalVal = default;
                return false;
            }
            // Commas become dots before parsing with en-US. So "12,5" gives 12.5, but "1,234.5"
            // becomes "1.234.5" and fails.
            var res = decimal.TryParse(stringDecimal.Replace(",", "."), System.Globalization.NumberStyles.Any, General.CultureUS, out decimal decimalResult);

            decimalVal = decimalResult;
            return res;
        }

        public static string ParseBillingType(string billingTypeStr)
        {
            switch (billingTypeStr)
            {
                // Labels must match exactly, including case. Unknown labels pass through
                // unchanged, and null or empty become "".
                case "Расчет по показаниям":
                    return Text.Get(TT.BILLING_TYPE_BY_INDICATIONS_SHORT, Lan.CURRENT);
                case "Расчет по нормативу":
                    return Text.Get(TT.BILLING_TYPE_BY_STANDARD_SHORT, Lan.CURRENT);
                case "Расчет по среднему":
                    return Text.Get(TT.BILLING_TYPE_BY_AVERAGE_SHORT, Lan.CURRENT);
                case "":
                case null:
                    return "";
                default:
                    return billingTypeStr;
            }
        }

        public static string ParseMeteringUnit(string meteringUnitStr)
        {
            switch (meteringUnitStr)
            {
                // Same scheme as for billing types: three exact unit labels are localized and
                // anything else passes through.
                case "кВт*ч":
                    return Text.Get(TT.METER_METERING_UNIT_KWH, Lan.CURRENT);
                case "Кубометр":
                    return Text.Get(TT.METER_METERING_UNIT_CUBIC_METRE, Lan.CURRENT);
                case "Гкал":
                    return Text.Get(TT.METER_METERING_UNIT_GCAL, Lan.CURRENT);
                case "":
                case null:
                    return "";
                default:
                    return meteringUnitStr;
            }
        }

        public static Color ParseColor(string colorHex)
        {
            var temp = Color.Gray;

            try
            {
                // Any exception is reported to `App.RegisterException` and gray is returned. This
                // includes the null reference raised for a null `colorHex`.
                temp = Color.FromHex(colorHex.Replace("#", ""));
            }
            catch (Exception ex)
            {
                App.RegisterException(ex);
            }

            return temp;
        }
    }
}
