/*
 * Collects the IValidationBehavior instances attached to the given elements so a caller can check
 * them together, falling back to a placeholder that always reports valid.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views.Behaviours
{
    public static class ValidationHelper
    {
        public static List<IValidationBehavior> CheckValidation(params VisualElement[] visuals)
        {
            var results = new List<IValidationBehavior>();
            foreach (VisualElement o in visuals)
            {
                results.AddRange(o.Behaviors.OfType<IValidationBehavior>());
            }
            // The result is never empty: when no element has a validating behaviour, the single
            // Default entry reports valid with an empty message.
            if (results.Count > 0)
            {
                return results;
            }
            else
            {
                return new List<IValidationBehavior>() { DefaultValidationBehavior.Default };
            }

        }
    }

    public class DefaultValidationBehavior : IValidationBehavior
    {
        /// <summary>
        /// The private constructor keeps Default as the only instance.
        /// </summary>
        private DefaultValidationBehavior() { }
        public static IValidationBehavior Default = new DefaultValidationBehavior();
        
        public bool IsValid => true;

        public string ValidationMessage => string.Empty;
    }
}
