/*
 * Shows a meter's scales as one formatted label per scale, rebuilt each time the binding context
 * becomes a MeterInfo. Three bindable colors style each label's parts: an optional plan-name
 * prefix, the bold amount and the ValueUnitArgument text. The colors are read only while labels
 * are built, so changing one later leaves existing labels unchanged until the binding context
 * changes again.
 */
namespace Welnolin.SmartCitySpace.Views.Meters {
    using System;
    using Welnolin.SmartCitySpace.Models;
    using Xamarin.Forms;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [global::System.ComponentModel.DesignTimeVisible(true)]
    public partial class MeterItem : ContentView {
        
        /// <summary>
        /// Color of the plan-name prefix, which appears only when the meter has more than one
        /// scale.
        /// </summary>
        public static readonly BindableProperty ScaleTextColor1Property = BindableProperty.Create("ScaleTextColor1", typeof(Color), typeof(MeterItem), Color.FromHex("#444"), BindingMode.OneWay);
        
        /// <summary>
        /// Color of the bold amount span.
        /// </summary>
        public static readonly BindableProperty ScaleTextColor2Property = BindableProperty.Create("ScaleTextColor2", typeof(Color), typeof(MeterItem), Color.FromHex("#000"), BindingMode.OneWay);
        
        /// <summary>
        /// Color of the trailing ValueUnitArgument span.
        /// </summary>
        public static readonly BindableProperty ScaleTextColor3Property = BindableProperty.Create("ScaleTextColor3", typeof(Color), typeof(MeterItem), Color.FromHex("#888"), BindingMode.OneWay);
        
        public MeterItem() {
            this.InitializeComponent();
            // The scale labels are built in code by this handler, so none exist until a binding
            // context is set.
            this.BindingContextChanged += this.MeterItem_BindingContextChanged;
        }
        
        public Color ScaleTextColor1 {
            get {
                return ((Color)(this.GetValue(ScaleTextColor1Property)));
            }
            set {
                this.SetValue(ScaleTextColor1Property, value);
            }
        }
        
        public Color ScaleTextColor2 {
            get {
                return ((Color)(this.GetValue(ScaleTextColor2Property)));
            }
            set {
                this.SetValue(ScaleTextColor2Property, value);
            }
        }
        
        public Color ScaleTextColor3 {
            get {
                return ((Color)(this.GetValue(ScaleTextColor3Property)));
            }
            set {
                this.SetValue(ScaleTextColor3Property, value);
            }
        }
        
        private void MeterItem_BindingContextChanged(object sender, System.EventArgs e) {
            // Any other context, including null, returns early and leaves the labels already built
            // in place.
            if ((this.BindingContext is MeterInfo) == false) {
                return;
            }
            
            MeterInfo meterInfo = ((MeterInfo)(this.BindingContext));
            
            // Clearing first keeps labels from an earlier MeterInfo from piling up when the view
            // is reused.
            this.ScalesValuesStackLayout.Children.Clear();
            
            // The Medium size is used for the amount; the Small size is used for the prefix and
            // the ValueUnitArgument text.
            double scaleTextProportion1 = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            double scaleTextProportion2 = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            
            foreach (var scaleInfo in meterInfo.Scales) {
                FormattedString formattedString = new FormattedString();
                
                // With two scales named "Day" and "Night", the labels start with "Day: " and
                // "Night: ", while a single scale gets no prefix.
                if (meterInfo.Scales.Count > 1) {
                    formattedString.Spans.Add(new Span() {
                            Text = scaleInfo.PlanName + ": ",
                            FontSize = scaleTextProportion2,
                            TextColor = ((Color)(this.GetValue(ScaleTextColor1Property)))});
                }
                
                // The trailing space separates the amount from the next span, so an amount of 12
                // followed by "kWh" reads "12 kWh".
                formattedString.Spans.Add(new Span() {
                        Text = scaleInfo.Amount + " ",
                        FontSize = scaleTextProportion1,
                        TextColor = ((Color)(this.GetValue(ScaleTextColor2Property))),
                        FontAttributes = FontAttributes.Bold});
                formattedString.Spans.Add(new Span() {
                        Text = scaleInfo.ValueUnitArgument,
                        FontSize = scaleTextProportion2,
                        TextColor = ((Color)(this.GetValue(ScaleTextColor3Property)))});
                
                var proportionLabel = new Label() {
                        FormattedText = formattedString};
                
                // Labels are added in the order the Scales collection enumerates.
                this.ScalesValuesStackLayout.Children.Add(proportionLabel);
            }
        }
    }
}
