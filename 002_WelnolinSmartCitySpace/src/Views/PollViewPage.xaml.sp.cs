using System.Linq;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Views
{
	public partial class PollViewPage : ContentPage
	{
		private sealed partial class sp
		{
			/// <summary>
			/// Builds one document row; each call returns a new StackLayout, so rows share no
			/// views.
			/// </summary>
			internal object LoadDataTemplate()
			{
				// The first ancestor with a child named "list" supplies the page's BindingContext;
				// if none is found, list is null and the command bindings have no source.
				object list = parentValues
					.OfType<Element>()
					.Select(element => element.FindByName<object>("list"))
					.FirstOrDefault(found => found != null);

				Grid grid = new Grid
				{
					Margin = new Thickness(0.0, 8.0, 0.0, 0.0),
					VerticalOptions = LayoutOptions.Start
				};
				// Star gives the name the remaining width; Auto keeps the button at its icon size.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				Label label = new Label
				{
					VerticalOptions = LayoutOptions.Center
				};
				label.SetBinding(Label.TextProperty, "Name");
				label.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
				label.SetDynamicResource(VisualElement.StyleProperty, "Label");
				label.FontSize = 18.0;

				TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
				// The row's own BindingContext is the document, so the command is reached through
				// the list's BindingContext instead; the document itself is the parameter.
				tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DownloadDocumentCommand", source: list));
				tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
				tapGestureRecognizer.NumberOfTapsRequired = 1;
				label.GestureRecognizers.Add(tapGestureRecognizer);
				grid.Children.Add(label);

				Button button = new Button
				{
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 24.0,
					MinimumWidthRequest = 24.0,
					MinimumHeightRequest = 24.0,
					BackgroundColor = Color.White,
					Margin = new Thickness(0.0, 0.0, 15.0, 0.0)
				};
				// Same command and parameter as the label's tap, so both start the same download.
				Grid.SetColumn(button, 1);
				button.SetBinding(Button.CommandProperty, new Binding("BindingContext.DownloadDocumentCommand", source: list));
				button.SetBinding(Button.CommandParameterProperty, ".");

				FontImageSource fontImageSource = new FontImageSource();
				fontImageSource.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
				fontImageSource.Glyph = "\uf019";
				fontImageSource.Size = 24.0;
				fontImageSource.SetDynamicResource(FontImageSource.FontFamilyProperty, "FontAwesomeSolid");
				button.ImageSource = fontImageSource;
				grid.Children.Add(button);

				StackLayout stackLayout = new StackLayout();
				stackLayout.Children.Add(grid);
				return stackLayout;
			}
		}
	}
}
