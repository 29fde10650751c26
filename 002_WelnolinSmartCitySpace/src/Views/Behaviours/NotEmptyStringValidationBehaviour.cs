/*
 * Any text that is neither null nor empty passes, including text that is only whitespace.
 */
namespace Welnolin.SmartCitySpace.Views.Behaviours
{
    public class NotEmptyStringValidationBehaviour : BaseEntryValidationBehaviour
    {
        public override bool DoValidation(string text)
        {
            return !string.IsNullOrEmpty(text);
        }
    }
}
