/*
 * An Entry subclass whose XAML is compiled and loaded by InitializeComponent in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumericEntry : Entry
    {
        public NumericEntry()
        {
            InitializeComponent();
        }
    }
}
