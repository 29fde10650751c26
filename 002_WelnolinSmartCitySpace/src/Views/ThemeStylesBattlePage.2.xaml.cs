namespace Welnolin.SmartCitySpace.Views
{
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;
    
    
    public partial class ThemeStylesBattlePage : global::Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Must run before anything reads the named fields below, since they stay null until the
        /// markup is loaded and each lookup has filled its field.
        /// </summary>
        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ThemeStylesBattlePage));
            // FindByName returns null if the markup has no element with this exact name, so a
            // renamed element in the markup leaves its field null here without an error.
            commentLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "commentLabel");
            commentValidationMessage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "commentValidationMessage");
            htmlLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "htmlLabel");
            htmlLabelPlain = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "htmlLabelPlain");
            carouselView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.CarouselView>(this, "carouselView");
            indicatorView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.IndicatorView>(this, "indicatorView");
            LightStack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "LightStack");
            DarkStack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "DarkStack");
        }
        
        private global::Xamarin.Forms.DataTemplate CreateTextItemTemplate()
        {
            // The factory runs once per carousel item, so each item gets its own new label.
            return new global::Xamarin.Forms.DataTemplate(() =>
            {
                var label = new global::Xamarin.Forms.Label();
                label.MaxLines = 2;
                label.FontSize = global::Xamarin.Forms.Device.GetNamedSize(global::Xamarin.Forms.NamedSize.Medium, typeof(global::Xamarin.Forms.Label));
                // The "." path binds Text to the whole item, so items are expected to be the
                // strings to show.
                label.SetBinding(global::Xamarin.Forms.Label.TextProperty, ".");
                label.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
                label.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                label.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start;
                // Dynamic resources follow later changes to these keys, so a theme swap restyles
                // items already shown.
                label.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "PrimaryLabel");
                label.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "BarShellTextColor");
                return label;
            });
        }
    }
}
