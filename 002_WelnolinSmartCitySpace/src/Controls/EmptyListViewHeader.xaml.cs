/*
 * A list's empty-state view whose bindable EmptyMessage property pushes each change straight into
 * its message label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Welnolin.SmartCitySpace.Localization;

namespace Welnolin.SmartCitySpace.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmptyListViewHeader : ContentView
    {
        /// <summary>
        /// The default is the localized no-data text, read once when the type initializes; setting
        /// null shows an empty label.
        /// </summary>
        public static readonly BindableProperty EmptyMessageProperty =
            BindableProperty.Create(nameof(EmptyMessage), typeof(string), typeof(EmptyListViewHeader), Text.Get(TT.NO_DATA_TO_DISPLAY, Lan.CURRENT), BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) =>
            {
                (bindable as EmptyListViewHeader).messageLabel.Text = newValue == null ? string.Empty : newValue.ToString();
            });

        public EmptyListViewHeader()
        {
            InitializeComponent();
        }

        public string EmptyMessage
        {
            get => (string)GetValue(EmptyMessageProperty);
            set => SetValue(EmptyMessageProperty, value);
        }
    }
}
