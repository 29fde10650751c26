/*
 * Turns TT text keys into localized strings and formats them with up to three arguments. It also
 * reads attributes on enum members to get built-in default texts and language metadata. Text, T
 * and F resolve keys through Localization.Text.Get, while Default, NativeName and Latinize read
 * attributes through General.GetAttribute and fall back when the attribute is missing.
 */
namespace Welnolin.SmartCitySpace.Localization
{
    public static class Extensions
    {
        /// <summary>
        /// Text and T behave the same. The call is written as Localization.Text.Get because a bare
        /// Text here would mean this class's own Text method.
        /// </summary>
        public static string Text(this TT textType) => Localization.Text.Get(textType);
        public static string T(this TT textType) => Localization.Text.Get(textType);
        /// <summary>
        /// The F overloads look the text up first and then pass it to string.Format. string.Format
        /// throws FormatException if the text has a placeholder beyond the arguments given.
        /// </summary>
        public static string F(this TT textType, object arg0) => Text(textType).Format(arg0);
        public static string F(this TT textType, object arg0, object arg1) => Text(textType).Format(arg0, arg1);
        public static string F(this TT textType, object arg0, object arg1, object arg2) => Text(textType).Format(arg0, arg1, arg2);
        public static string Format(this string str, object arg0) => string.Format(str, arg0);
        public static string Format(this string str, object arg0, object arg1) => string.Format(str, arg0, arg1);
        public static string Format(this string str, object arg0, object arg1, object arg2) => string.Format(str, arg0, arg1, arg2);

        /// <summary>
        /// Only EN and RU are mapped to the attribute's En and Ru. Any other lan, or a member
        /// without DefaultTextAttribute, returns null.
        /// </summary>
        public static string Default(this TT textType, Lan lan = Lan.DEFAULT)
        {
            var attr = General.GetAttribute<DefaultTextAttribute>(textType);
            if (attr == null)
            {
                return null;
            }
            if (lan == Lan.EN)
            {
                return attr.En;
            }
            if (lan == Lan.RU)
            {
                return attr.Ru;
            }
            return null;
        }

        /// <summary>
        /// Without a LanguageAttribute this returns the enum member's own name.
        /// </summary>
        public static string NativeName(this Lan lan)
        {
            var attr = General.GetAttribute<LanguageAttribute>(lan);
            if (attr == null)
            {
                return lan.ToString();
            }
            return attr.Name;
        }

        /// <summary>
        /// Without a LanguageAttribute this returns false.
        /// </summary>
        public static bool Latinize(this Lan lan)
        {
            var attr = General.GetAttribute<LanguageAttribute>(lan);
            if (attr == null)
            {
                return false;
            }
            return attr.Latinize;
        }
    }
}
