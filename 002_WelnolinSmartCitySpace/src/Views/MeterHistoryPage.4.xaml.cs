using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
	public partial class MeterHistoryPage : ContentPage
	{

        private static View LoadDataTemplate()
        {
            Grid root = new global::Xamarin.Forms.Grid
            {
                HorizontalOptions = LayoutOptions.Fill
            };

            Label amountLabel = new Label();
            // Path-only binding resolves against each row's BindingContext, so every item needs an
            // Amount property.
            amountLabel.SetBinding(Label.TextProperty, "Amount");
            // Dynamic resource lookup re-applies the style whenever PrimaryLabel is replaced in
            // resources.
            amountLabel.SetDynamicResource(VisualElement.StyleProperty, "PrimaryLabel");

            root.Children.Add(amountLabel);
            return root;
        }
    }
}
