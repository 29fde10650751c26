using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Localization
{
    /// <summary>
    /// Переводить текст в метке согласно выбранной локаль
    /// </summary>
    public class Label : IMarkupExtension
    {
        TT _tt;

        /// <summary>
        /// Текст сообщения, который следует перевести
        /// </summary>
        public TT TT { get => _tt; set => _tt = value; }

        /// <summary>
        /// переводит текст в зависимости от локаль
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public object ProvideValue(IServiceProvider serviceProvider) => Text.Get(_tt, Lan.CURRENT);

        /// <summary>
        /// This gives the same translated text when the extension is used as a string.
        /// </summary>
        public override string ToString() => Text.Get(_tt, Lan.CURRENT);
    }
}
