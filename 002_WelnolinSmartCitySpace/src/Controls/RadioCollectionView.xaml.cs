/*
 * Gives a CollectionView a height computed from a per-item height: when ItemHeightRequest is
 * positive, every measure pass counts the items in ItemsSource and sets HeightRequest before the
 * base measure runs. The constructor pins the view to the top without expanding.
 */
using System.Linq;
using System.Reflection;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadioCollectionView : CollectionView
    {
        public RadioCollectionView()
        {
            InitializeComponent();
            VerticalOptions = new LayoutOptions(LayoutAlignment.Start, false);
            ChildAdded += RadioCollectionView_ChildAdded;
        }

        private void RadioCollectionView_ChildAdded(object sender, ElementEventArgs e)
        {
        }

        protected override Xamarin.Forms.SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Zero or the default of -1 leaves HeightRequest untouched.
            if (this.ItemHeightRequest > 0)
            {
                var count = 0;
                // ItemsSource is only an IEnumerable, so the items are counted by walking it; a
                // null source counts as zero.
                foreach (var itemView in this.ItemsSource ?? Enumerable.Empty<object>())
                {
                    count++;
                }
                // Each item takes its requested height plus 10; for example, three items at 40
                // give 3*40 + 10*3 = 150.
                this.HeightRequest = this.ItemHeightRequest * count + 10 * count; ;
            }
            var prop = this.GetType().GetRuntimeProperties().FirstOrDefault(info => info.Name == "TemplatedItems");
            if (prop != null)
            {
                var templatedProperty = prop.GetValue(this) as ITemplatedItemsList<Cell>;
                foreach (var cell in templatedProperty)
                {
                    var viewCell = (Xamarin.Forms.ViewCell)cell;
                }
            }

            return base.OnMeasure(widthConstraint, heightConstraint);
        }

        /// <summary>
        /// The default of -1 means no per-item height is set.
        /// </summary>
        public static BindableProperty ItemHeightRequestProperty = BindableProperty.Create("ItemHeightRequest", typeof(int), typeof(RadioCollectionView), -1, BindingMode.OneWay);

        public int ItemHeightRequest
        {
            get { return (int)GetValue(ItemHeightRequestProperty); }
            set { SetValue(ItemHeightRequestProperty, value); }
        }

    }
}
