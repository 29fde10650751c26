/*
 * Supplies an attached property that binds a list of MeterInfo to a StackLayout, and clears that
 * layout's children each time the list value changes.
 */
using System.Collections.Generic;
using Welnolin.SmartCitySpace.Models;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Controls
{
    public static class MeterList
    {
        public static readonly BindableProperty MetersProperty =
            BindableProperty.CreateAttached("MetersProperty", typeof(IList<MeterInfo>), typeof(MeterList), null, propertyChanged: MetersChanged);

        public static void MetersChanged(BindableObject source, object oldVal, object newVal)
        {
            // The cast throws if the property is attached to anything other than a StackLayout.
            var horizontalStack = (StackLayout)source;
            var value = (IList<MeterInfo>)newVal;
            horizontalStack.Children.Clear();
            if (value != null) { 
                foreach (var meterInfo in value)
                {
                    
                }

            }
        }
    }

}
