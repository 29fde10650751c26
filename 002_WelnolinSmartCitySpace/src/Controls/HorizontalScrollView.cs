/*
 * Builds the content only on demand: running RenderCommand makes a fresh StackLayout from the
 * views in ItemsSource and sets it as Content. Changing ItemsSource or Spacing does not rerun
 * Render, so the command has to be executed after they are set.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Controls
{
    /// <summary>
    /// Scrolls a row of the views given in ItemsSource, Spacing apart; RenderCommand (re)builds
    /// the row from ItemsSource.
    /// </summary>
    public class HorizontalScrollView : ScrollView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(HorizontalScrollView), null);

        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(
            nameof(Spacing), typeof(double), typeof(HorizontalScrollView), 6d);

        public HorizontalScrollView()
        {
            RenderCommand = new Command(Render);
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public double Spacing
        {
            get { return (double)GetValue(SpacingProperty); }
            set { SetValue(SpacingProperty, value); }
        }

        public ICommand RenderCommand { get; }

        void Render()
        {
            // Vertical gives a vertical stack; Horizontal and Both give a horizontal one. Spacing
            // defaults to 6.
            var row = new StackLayout
            {
                Orientation = Orientation == ScrollOrientation.Vertical ? StackOrientation.Vertical : StackOrientation.Horizontal,
                Spacing = Spacing
            };
            // A null ItemsSource gives an empty row. Each item has to be a View, or the loop's
            // cast throws. A view still inside a Layout, such as the row of an earlier Render, is
            // taken out of it first, because a view can have only one parent.
            foreach (View view in ItemsSource ?? new View[0])
            {
                (view.Parent as Layout<View>)?.Children.Remove(view);
                row.Children.Add(view);
            }
            Content = row;
        }
    }
}
