/*
 * Code-behind for a reusable content view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatControl : ContentView
    {
        public ChatControl()
        {
            // Builds the child elements declared in the XAML; without this call the view stays
            // empty.
            InitializeComponent();
        }
    }
}
