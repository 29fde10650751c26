using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.Views.Converters;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using Loc = Welnolin.SmartCitySpace.Localization;

namespace Welnolin.SmartCitySpace.Views
{
    public partial class PollViewPage : ContentPage
    {
        public PollViewPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the whole page in code; the vote button is hidden once the poll is answered and
        /// disabled while IsBusy is true.
        /// </summary>
        private void InitializeComponent()
        {
            Title = (string)((IMarkupExtension)new Loc.Label { TT = Loc.TT.PAGE_TITLE_POLLS }).ProvideValue(null);
            this.SetDynamicResource(VisualElement.StyleProperty, "ContentPageStyle");

            Resources.Add("negateBoolean", new NegateBooleanConverter());

            var starSelected = new FontImageSource
            {
                Glyph = "\uF005",
                Size = 32d
            };
            starSelected.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
            starSelected.SetDynamicResource(FontImageSource.FontFamilyProperty, "FontAwesomeSolid");
            Resources.Add("StarSelected", starSelected);

            var starUnselected = new FontImageSource
            {
                Color = new Color(0.8, 0.8, 0.8, 1d),
                Glyph = "\uF005",
                Size = 32d
            };
            starUnselected.SetDynamicResource(FontImageSource.FontFamilyProperty, "FontAwesomeSolid");
            Resources.Add("StarUnselected", starUnselected);

            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            grid.SetDynamicResource(VisualElement.StyleProperty, "GridRootLayoutWithFooter");
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var pollIconSource = new FontImageSource
            {
                Size = 36d
            };
            pollIconSource.SetBinding(FontImageSource.ColorProperty, new Binding("SelectedPoll.ColorValue"));
            pollIconSource.SetBinding(FontImageSource.GlyphProperty, new Binding("SelectedPoll.ParsedUnicodeIcon"));
            pollIconSource.SetDynamicResource(FontImageSource.FontFamilyProperty, "FontAwesomeSolid");

            var pollIcon = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                MinimumWidthRequest = 36d,
                WidthRequest = 36d,
                Margin = new Thickness(0d, 4d, 16d, 0d),
                Source = pollIconSource
            };
            Grid.SetRow(pollIcon, 0);
            Grid.SetColumn(pollIcon, 0);
            grid.Children.Add(pollIcon);

            var headerLayout = new StackLayout();
            Grid.SetRow(headerLayout, 0);
            Grid.SetColumn(headerLayout, 1);

            var nameLabel = new Label
            {
                FontSize = 18d
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("SelectedPoll.Name"));
            nameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "LabelBold");
            headerLayout.Children.Add(nameLabel);

            var dateLabel = new Label
            {
                FontSize = 14d
            };
            dateLabel.SetBinding(Label.TextProperty, new Binding("SelectedPoll.DateTimeString"));
            dateLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            headerLayout.Children.Add(dateLabel);

            grid.Children.Add(headerLayout);

            list1 = new StackLayout
            {
                StyleId = "list1",
                HorizontalOptions = LayoutOptions.Start
            };
            list1.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("SelectedPoll.Documents"));
            Grid.SetRow(list1, 1);
            Grid.SetColumn(list1, 0);
            Grid.SetColumnSpan(list1, 2);

            var documentTemplate = new DataTemplate();
            var documentTemplateLoader = new sp
            {
                parentValues = new object[] { documentTemplate, list1, grid, this },
                root = this
            };
            ((IDataTemplate)documentTemplate).LoadTemplate = documentTemplateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(list1, documentTemplate);
            grid.Children.Add(list1);

            list = new CollectionView
            {
                StyleId = "list",
                SelectionMode = SelectionMode.None
            };
            list.SetBinding(ItemsView.ItemsSourceProperty, new Binding("SelectedPoll.Questions"));
            Grid.SetRow(list, 2);
            Grid.SetColumn(list, 0);
            Grid.SetColumnSpan(list, 2);

            var descriptionLayout = new StackLayout();
            var descriptionLabel = new Label();
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("SelectedPoll.Description"));
            descriptionLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "SecondaryLabel");
            descriptionLayout.Children.Add(descriptionLabel);
            list.Header = descriptionLayout;

            var questionTemplate = new DataTemplate();
            var questionTemplateLoader = new sq
            {
                parentValues = new object[] { questionTemplate, list, grid, this },
                root = this
            };
            ((IDataTemplate)questionTemplate).LoadTemplate = questionTemplateLoader.LoadDataTemplate;
            list.ItemTemplate = questionTemplate;
            grid.Children.Add(list);

            var voteButton = new Button
            {
                Text = (string)((IMarkupExtension)new Loc.Label { TT = Loc.TT.VOTE }).ProvideValue(null),
                Padding = new Thickness(16d, 8d),
                HorizontalOptions = LayoutOptions.Fill,
                FontSize = 18d,
                BorderWidth = 1d,
                CornerRadius = 0
            };
            Grid.SetRow(voteButton, 3);
            Grid.SetColumn(voteButton, 0);
            Grid.SetColumnSpan(voteButton, 2);
            voteButton.SetDynamicResource(VisualElement.StyleProperty, "ButtonStyle1");
            voteButton.SetBinding(Button.CommandProperty, new Binding("PostVoteCommand"));
            voteButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: (IValueConverter)Resources["negateBoolean"]));
            voteButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedPoll.NotAnswered"));
            grid.Children.Add(voteButton);

            Content = grid;
        }
    }
}
