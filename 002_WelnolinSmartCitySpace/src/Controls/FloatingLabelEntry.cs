using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Controls
{
    /// <summary>
    /// Entry type that PaymentAmountValidationBehaviour attaches to.
    /// </summary>
    public class FloatingLabelEntry : Entry
    {
    }
}
