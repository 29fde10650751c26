/*
 * Keeps one TT-keyed text dictionary per language and answers lookups by key or key name. Init
 * must run before any lookup or Locale assignment: it builds the RU and EN dictionaries on top of
 * their defaults, then sets Locale to RU, which selects CurLocale. A lookup names a language, or
 * uses Lan.CURRENT, which reads CurLocale, or Lan.DEFAULT, which reads the RU dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lib = Welnolin.SmartCitySpace.Settings;

namespace Welnolin.SmartCitySpace.Localization
{
    /// <summary>
    /// локализация текста в приложении
    /// </summary>
    public static class Text
    {
        public const Lan DEFAULT_LOCALE = Lan.RU;

        /// <summary>
        /// Maps each TT name in upper case to its value, so string keys match whatever their case.
        /// </summary>
        internal static readonly Dictionary<string, TT> Str2TT;
        #region locales
        /// <summary>
        /// Reads EN until Init assigns Locale, and CurLocale stays null until then, so CURRENT
        /// lookups get the missing-text fallback.
        /// </summary>
        static Lan _locale = Lan.EN;

        static System.Globalization.CultureInfo cultureInfo;

        static TextDictionary CurLocale;

        static Dictionary<Lan, TextDictionary> Locales;
        #endregion
        static Text()
        {
            Str2TT = new Dictionary<string, TT>();
            foreach (TT tt in System.Enum.GetValues(typeof(TT)).Cast<TT>())
            {
                 // Add throws on a repeated key, so two TT names differing only in case would make
                 // type initialization fail.
                 Str2TT.Add(tt.ToString().ToUpper(), tt);
            }
        }
        /// <summary>
        /// Null or blank input gives ERROR and a name not in TT gives EMPTY; otherwise case is
        /// ignored, so "month_may" gives MONTH_MAY.
        /// </summary>
        public static TT GetTTByString(string tt)
        {
            if (string.IsNullOrWhiteSpace(tt))
            {
                return TT.ERROR;
            }
            if (Str2TT.TryGetValue(tt.ToUpper(), out TT res))
            {
                return res;
            }
            return TT.EMPTY;
        }

        public static Lan Locale
        {
            get { return _locale; }
            set 
            {
                // DEFAULT and CURRENT are never stored; both become DEFAULT_LOCALE, RU.
                _locale = value == Lan.DEFAULT || value == Lan.CURRENT
                    ? DEFAULT_LOCALE : value;
                // A language without a dictionary keeps its value in _locale but reads from the RU
                // dictionary; Locales must already exist, so this needs Init first.
                CurLocale = Locales.TryGetValue(_locale, out TextDictionary dic) ? dic : Locales[Lan.RU];
            }
        }

        public static System.Globalization.CultureInfo GetCurrentCultureInfo()
        {
            // The culture is picked on the first call from the Locale at that moment and then
            // kept; later Locale changes do not alter it.
            if (cultureInfo == null)
            {
                if (Locale == Lan.EN)
                {
                    cultureInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US");
                }
                else if (Locale == Lan.RU)
                {
                    cultureInfo = System.Globalization.CultureInfo.GetCultureInfo("ru-RU");
                }
                else
                {
                    cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
                }
            }
            return cultureInfo;
        }
        /// <summary>
        /// The N format uses the culture's separators and two decimals: 1234.5 gives "1,234.50"
        /// under en-US.
        /// </summary>
        public static string GetMoneyAmountLocalized(double amount)
        {
            return string.Format(GetCurrentCultureInfo(), "{0:N}", amount);
        }
        
        /// <summary>
        /// Each dictionary starts with its defaults from TextDictionary and the entries set here
        /// add to or replace them; keys EN leaves out, such as BILLING_TYPE_BY_INDICATIONS, rely on
        /// those defaults or on the missing-text fallback.
        /// </summary>
        public static void Init()
        {
            //здесь зашиты только базовая информация
            Locales = new Dictionary<Lan, TextDictionary>();
            // ru-RU
            {
                TextDictionary localized = new TextDictionary(Lan.RU);
                localized[TT.WELNOLIN] = "Линэрго";
                localized[TT.MONTH_JANUARY] = "Январь";
                localized[TT.MONTH_FEBRUARY] = "Февраль";
                localized[TT.MONTH_MARCH] = "Март";
                localized[TT.MONTH_APRIL] = "Апрель";
                localized[TT.MONTH_MAY] = "Май";
                localized[TT.MONTH_JUNE] = "Июнь";
                localized[TT.MONTH_JULY] = "Июль";
                localized[TT.MONTH_AUGUST] = "Август";
                localized[TT.MONTH_SEPTEMBER] = "Сентябрь";
                localized[TT.MONTH_OCTOBER] = "Октябрь";
                localized[TT.MONTH_NOVEMBER] = "Ноябрь";
                localized[TT.MONTH_DECEMBER] = "Декабрь";
                

                localized[TT.METER_READING_MONTH] = "Показания за {0}";
                localized[TT.METER_METERING_UNIT_KWH] = "кВт*ч";
                localized[TT.BILLING_TYPE_BY_INDICATIONS] = "Расчет по показаниям";
                localized[TT.METER_TYPE_ELECTRICITY] = "Электроэнергия";

                
                localized[TT.LOGIN_TITLE_LABEL] = "Авторизация";
                
                
                Locales[Lan.RU] = localized;
            }
            // en-US
            {
				Locales[Lan.EN] = new TextDictionary(Lan.EN);
                TextDictionary localized = Locales[Lan.EN];
                localized[TT.WELNOLIN] = "Welnolin";
                localized[TT.MONTH_JANUARY] = "January";
                localized[TT.MONTH_FEBRUARY] = "February";
                localized[TT.MONTH_MARCH] = "March";
                localized[TT.MONTH_APRIL] = "April";
                localized[TT.MONTH_MAY] = "May";
                localized[TT.MONTH_JUNE] = "June";
                localized[TT.MONTH_JULY] = "July";
                localized[TT.MONTH_AUGUST] = "August";
                localized[TT.MONTH_SEPTEMBER] = "September";
                localized[TT.MONTH_OCTOBER] = "October";
                localized[TT.MONTH_NOVEMBER] = "November";
                localized[TT.MONTH_DECEMBER] = "December";

                localized[TT.METER_READING_MONTH] = "{0} readings";
                localized[TT.METER_METERING_UNIT_KWH] = "kW-h";
                localized[TT.METER_TYPE_ELECTRICITY] = "Electricity"; 

                Locales[Lan.EN] = localized;
            }
            // Runs last so both dictionaries exist when the setter chooses CurLocale.
            Locale = Lan.RU;
        }
        public static string Get(string type, Lan loc = Lan.CURRENT)
        {
            return Get(GetTTByString(type), loc);
        }
        public static string Get(TT type, Lan loc = Lan.CURRENT)
        {
            // Unlike the Locale setter, an explicit language missing from Locales is not sent to
            // RU: the indexer throws KeyNotFoundException.
            Dictionary<TT, string> locale = (loc == Lan.DEFAULT) ? Locales[Lan.RU]
                : (loc == Lan.CURRENT ? CurLocale
                : Locales[loc]);
            if (locale != null && locale.TryGetValue(type, out string res))
            {
                return res;
            }
            // A missing key yields the TT name when the policy flag is set, and an empty string
            // otherwise.
            return lib.Policy.ShowLocalizationConstIfTextUnexists? type.ToString() : string.Empty;
        }
        /// <summary>
        /// Blank or unknown names and empty texts produce defaultText, a colon and the name as
        /// passed: ("FOO", "Missing") gives "Missing: FOO".
        /// </summary>
        public static string GetOrDefault(string type, string defaultText, Lan loc = Lan.CURRENT)
        {
            TT res=GetTTByString(type);
            Dictionary<TT, string> locale = (loc == Lan.DEFAULT) ? Locales[Lan.RU]
                : (loc == Lan.CURRENT ? CurLocale
                : Locales[loc]);
            string result = string.Empty;
            // On a miss TryGetValue sets result to null, and a null dictionary leaves it empty;
            // both reach the default branch.
            locale?.TryGetValue(res, out result);
            if (!string.IsNullOrEmpty(result)) return result;
            return defaultText + ": " + type;
        }

        #region date and month

        /// <summary>
        /// Numbers run from 1 to 12 with January as 1. isDate selects the MONTH_*_DATE keys used inside
        /// dates instead of the standalone MONTH_* names.
        /// </summary>
        public static TT GetMonthTypeByNum(int monthNum, bool isDate = false)
        {
            if (monthNum < 1 || monthNum > 12)
            {
                return TT.INVALID;
            }
            // This value is always replaced, since the range check above leaves only cases 1 to
            // 12.
            TT type = TT.MONTH_JANUARY;
            switch (monthNum)
            {
                case 1:
                    type = isDate ? TT.MONTH_JANUARY_DATE : TT.MONTH_JANUARY;
                    break;
                case 2:
                    type = isDate ? TT.MONTH_FEBRUARY_DATE : TT.MONTH_FEBRUARY;
                    break;
                case 3:
                    type = isDate ? TT.MONTH_MARCH_DATE : TT.MONTH_MARCH;
                    break;
                case 4:
                    type = isDate ? TT.MONTH_APRIL_DATE : TT.MONTH_APRIL;
                    break;
                case 5:
                    type = isDate ? TT.MONTH_MAY_DATE : TT.MONTH_MAY;
                    break;
                case 6:
                    type = isDate ? TT.MONTH_JUNE_DATE : TT.MONTH_JUNE;
                    break;
                case 7:
                    type = isDate ? TT.MONTH_JULY_DATE : TT.MONTH_JULY;
                    break;
                case 8:
                    type = isDate ? TT.MONTH_AUGUST_DATE : TT.MONTH_AUGUST;
                    break;
                case 9:
                    type = isDate ? TT.MONTH_SEPTEMBER_DATE : TT.MONTH_SEPTEMBER;
                    break;
                case 10:
                    type = isDate ? TT.MONTH_OCTOBER_DATE : TT.MONTH_OCTOBER;
                    break;
                case 11:
                    type = isDate ? TT.MONTH_NOVEMBER_DATE : TT.MONTH_NOVEMBER;
                    break;
                case 12:
                    type = isDate ? TT.MONTH_DECEMBER_DATE : TT.MONTH_DECEMBER;
                    break;
            }
            return type;
        }

        /// <summary>
        /// The DATE_YYYY_MM_DD text is a format with {0} the year, {1} the date-form month name and
        /// {2} the day; Init sets it for neither language, so it comes from defaults or the
        /// fallback.
        /// </summary>
        public static string GetDateYYYYMMDD(DateTime dt, Lan loc = Lan.CURRENT)
        {
            return string.Format(Get(TT.DATE_YYYY_MM_DD, loc), dt.Year, GetMonthByNum(dt.Month, loc, isDate: true), dt.Day);
        }

        /// <summary>
        /// An out-of-range number looks up INVALID, giving that key's text or the missing-text
        /// fallback.
        /// </summary>
        public static string GetMonthByNum(int monthNum, Lan loc = Lan.CURRENT, bool isDate = false)
        {
            TT type = GetMonthTypeByNum(monthNum, isDate);
            return Get(type, loc);
        }
        #endregion

        public static List<string> GetAllTTAsStringList()
        {
            return System.Enum.GetValues(typeof(TT)).Cast<TT>().Select(tt => tt.ToString()).ToList();
        }
	}
    /// <summary>
    /// Names a language in its own tongue and says whether its text is latinized; the public
    /// constructor treats any nonzero latinize as true.
    /// </summary>
    public class LanguageAttribute:System.Attribute
    {
        public LanguageAttribute(string name, int latinize) { Name = name; Latinize = latinize!=0; }
        internal LanguageAttribute(string name, bool latinize = false) { Name = name; Latinize = latinize; }
        /// <summary>Название языка на этом языке</summary>
        public string Name { get; private set; }
        /// <summary>Требуется ли латинизация текста</summary>
        public bool Latinize { get; private set; }
    }
    /// <summary>
    /// Per-language TT-to-text map that starts with every default text the TT values report for
    /// that language.
    /// </summary>
    class TextDictionary : Dictionary<TT, string>
    {
        internal readonly Lan Language;
        internal TextDictionary(Lan lan) : base()
        {
            Language = lan;
            #region Load Default Texts
            foreach (TT tt in System.Enum.GetValues(typeof(TT)).Cast<TT>())
            {
                string defaultTxt = tt.Default(lan);
                // A null default adds no entry, so that key takes the missing-text path in
                // Text.Get.
                if (defaultTxt != null) Add(tt, defaultTxt);
            }
            #endregion
        }
    }
}
