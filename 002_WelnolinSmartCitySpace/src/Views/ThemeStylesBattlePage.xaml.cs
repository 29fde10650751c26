/*
 * Builds a theme comparison page: for each SVG icon name it adds a caption label and a 100x100
 * image to a light-theme stack and a dark-theme stack. It also binds the same HTML snippet to two
 * labels and gives the carousel a code-built text template. One button dials a number taken from
 * its command parameter, and the other opens a modal blocking page.
 */
namespace Welnolin.SmartCitySpace.Views
{
	using System;
	using System.Reflection;
	using FFImageLoading.Forms;
	using FFImageLoading.Svg.Forms;

	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;


	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ThemeStylesBattlePage : ContentPage
	{
		/// <summary>
		/// Each name yields a label and an image in both stacks, so these ten names add forty
		/// children in all.
		/// </summary>
		private string[] icons = new string[]{"AppealMenuIcon.svg",
							"MeterInfoMenuIcon.svg",
							"PayMenuIcon.svg",
							"NewsMenuIcon.svg",
							"PollMenuIcon.svg",
							"ProblemRequestMenuIcon.svg",
							"CCTVMenuIcon.svg",
							"VideoMenuIcon.svg",
							"NewspaperMenuIcon.svg",
							"MarketplaceMenuIcon.svg"};

		public ThemeStylesBattlePage()
		{
			// Init must follow InitializeComponent because it uses LightStack, DarkStack,
			// htmlLabel and carouselView from the XAML.
			InitializeComponent(); Init();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		void Button_Clicked(System.Object sender, System.EventArgs e)
		{
			// Only a Button sender is handled; any other sender or null returns without action.
			var button = sender as Button;
			if (button == null)
				return;

			button.DialNumberFromButtonCommandParameter();
		}

		void Init()
		{
			// Init icons
			foreach (var icon in icons)
			{
				CreateIcon(icon, "Light", LightStack);
				CreateIcon(icon, "Dark", DarkStack);
			}

			// Init Html

			htmlLabel.BindingContext = "This is a link <a href=\"https://smartcity.example\">smartcity</a>. Please call <a href=\"tel:8800-555-00-000\">8800-555-00-000</a>";
			// Both labels get the identical string as BindingContext, so any difference on screen
			// comes from each label's own settings.
			htmlLabelPlain.BindingContext = "This is a link <a href=\"https://smartcity.example\">smartcity</a>. Please call <a href=\"tel:8800-555-00-000\">8800-555-00-000</a>";

			carouselView.ItemTemplate = CreateTextItemTemplate();
			void CreateIcon(string name, string theme, StackLayout stackLayout)
			{
				var themeLabel = new Label();
				var img = new SvgCachedImage();
				themeLabel = new Label()
				{
					Text = name + " " + theme,
					Style = Application.Current.Resources["PrimaryLabel"] as Style
				};
				stackLayout.Children.Add(themeLabel);
				// The resource id comes from App.GetResource with the icon name and theme, and the
				// assembly named by App.GetResourceAssembly is loaded to read it.
				img = new SvgCachedImage()
				{
					WidthRequest = 100,
					HeightRequest = 100,
					Source = SvgImageSource.FromResource(
						App.GetResource(name, theme),
						Assembly.Load(App.GetResourceAssembly()))
				};

				stackLayout.Children.Add(img);
			}
		}

		private DataTemplate CreateTextItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var label = new Label();
				label.MaxLines = 2;
				label.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
				// Binding to "." shows the carousel item itself as the text.
				label.SetBinding(Label.TextProperty, ".");
				label.HorizontalTextAlignment = TextAlignment.Center;
				label.HorizontalOptions = LayoutOptions.Center;
				label.VerticalOptions = LayoutOptions.Start;
				// Dynamic resources pick up later changes to PrimaryLabel and BarShellTextColor,
				// so existing items restyle on a theme switch; the directly set text color
				// outranks any color in the style.
				label.SetDynamicResource(VisualElement.StyleProperty, "PrimaryLabel");
				label.SetDynamicResource(Label.TextColorProperty, "BarShellTextColor");
				return label;
			});
		}

		void Button_Clicked_1(System.Object sender, System.EventArgs e)
		{
			// The push is not awaited, so the handler returns before the modal page is shown.
			Shell.Current.Navigation.PushModalAsync(new BlockingIssuePage { Message = "Проверочное сообщение" });
		}
	}
}
