/*
 * Resolves a text token to its string for a given locale.
 */
namespace Welnolin.SmartCitySpace.Localization
{
    public interface ILocalization
    {
        string GetText(string token, string locale);
    }
}
