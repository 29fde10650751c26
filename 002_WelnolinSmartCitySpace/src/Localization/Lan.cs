/*
 * Two special entries, CURRENT and DEFAULT, precede the concrete languages, which carry a name and
 * a latinize flag as attributes.
 */
namespace Welnolin.SmartCitySpace.Localization
{
    public enum Lan
    {
        CURRENT = 0,

        DEFAULT = 1,

        [Language("Русский", latinize: 0)] RU = 107,
        [Language("English", latinize: 1)] EN = 101,
    }
}
