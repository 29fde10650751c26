using System;
namespace Welnolin.SmartCitySpace.Localization
{
    /// <summary>Заводской текст в константе на определенном языке</summary>
    public class DefaultTextAttribute : System.Attribute
    {
        /// <summary>
        /// Either text may be left null. A null text means the key has no built-in default in that
        /// language.
        /// </summary>
        public DefaultTextAttribute(string en = null, string ru = null) { En = en; Ru = ru; }
        /// <summary>Текст на английском языке</summary>
        public string En { get; private set; }
        /// <summary>Текст на Russian</summary>
        public string Ru { get; private set; }
    }
}
