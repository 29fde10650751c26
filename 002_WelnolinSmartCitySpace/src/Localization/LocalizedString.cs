/*
 * Exposes Label's key as TextType, with a Text property whose setter discards assignments.
 */
using System;
namespace Welnolin.SmartCitySpace.Localization
{
    [Obsolete]
    public class LocalizedString:Label
    {
        public TT TextType { get => base.TT; set => base.TT=value; }
        public new string Text { get => Localization.Text.Get(TextType,Lan.CURRENT); set { } }
    }
}
