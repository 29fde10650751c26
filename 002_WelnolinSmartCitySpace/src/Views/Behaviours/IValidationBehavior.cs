/*
 * Exposes whether the input is valid, together with a validation message.
 */
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views.Behaviours
{
    public interface IValidationBehavior
    {
        bool IsValid { get; }

        string ValidationMessage { get; }
    }
}
