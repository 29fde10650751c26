/*
 * Builds the new-appeal form entirely in code: a scrolling stack with a realty picker, subject
 * entry, message editor, attachment buttons and a horizontal attachment list, above a send button
 * in the grid's second row. Inputs and commands bind by path to the page's BindingContext, which
 * is set elsewhere. Each validation behaviour receives its field label and message label through
 * bindings whose source is that control.
 */
using Welnolin.SmartCitySpace.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewAppealPage : ContentPage
	{
		private StackLayout form;
		private Label subjectLabel;
		public Label subjectValidationMessage;
		private Label commentLabel;
		public Label commentValidationMessage;
		/// <summary>
		/// Kept as a field so the item template's remove button can bind through it.
		/// </summary>
		private CollectionView images;

		public NewAppealPage()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			Title = Translate(Localization.TT.PAGE_TITLE_NEW_APPEAL);
			SetDynamicResource(StyleProperty, "ContentPageStyle");

			var infoItem = new ToolbarItem
			{
				Text = "",
				CommandParameter = "APPEALS_INFO_MESSAGE"
			};
			infoItem.SetBinding(MenuItem.CommandProperty, new Binding("ShowPopupMessageCommand", source: Application.Current));
			var infoIcon = new FontImageSource
			{
				Color = Color.White,
				Glyph = "\uF05A",
				Size = 24
			};
			infoIcon.SetDynamicResource(FontImageSource.FontFamilyProperty, "FontAwesomeSolid");
			infoItem.IconImageSource = infoIcon;
			ToolbarItems.Add(infoItem);

			form = new StackLayout();
			subjectLabel = new Label();
			subjectValidationMessage = new Label();
			commentLabel = new Label();
			commentValidationMessage = new Label();
			images = new CollectionView();

			var rootGrid = new Grid();
			rootGrid.SetDynamicResource(StyleProperty, "GridRootLayoutWithFooter");
			rootGrid.VerticalOptions = LayoutOptions.StartAndExpand;
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var scroll = new ScrollView();
			Grid.SetRow(scroll, 0);
			form.Spacing = 10;

			var realtyLabel = new Label { Text = Translate(Localization.TT.REALTY_OBJECT) };
			realtyLabel.SetDynamicResource(StyleProperty, "FormLabel");
			form.Children.Add(realtyLabel);

			var realtyPicker = new Picker();
			realtyPicker.SetBinding(Picker.ItemsSourceProperty, "PropertyObjects");
			realtyPicker.SetBinding(Picker.SelectedItemProperty, "Realty", BindingMode.TwoWay);
			realtyPicker.ItemDisplayBinding = new Binding("Address");
			form.Children.Add(realtyPicker);

			subjectLabel.Text = Translate(Localization.TT.APPEAL_SUBJECT);
			subjectLabel.SetDynamicResource(StyleProperty, "FormLabel");
			form.Children.Add(subjectLabel);

			var subjectEntry = new Entry();
			subjectEntry.SetBinding(Entry.TextProperty, "UserAppeal.Subject");
			subjectEntry.Placeholder = Translate(Localization.TT.ENTER_APPEAL_SUBJECT_PLACEHOLDER);
			var subjectValidation = new Behaviours.NotEmptyStringValidationBehaviour();
			subjectValidation.SetBinding(Behaviours.BaseEntryValidationBehaviour.ValidationMessageLabelProperty, new Binding(".", source: subjectValidationMessage));
			subjectValidation.SetBinding(Behaviours.BaseEntryValidationBehaviour.IsValidationSuccessProperty, "SubjectValidationOK");
			subjectValidation.SetBinding(Behaviours.BaseEntryValidationBehaviour.IsValidationVisibleProperty, "IsShowValidation");
			subjectValidation.SetBinding(Behaviours.BaseEntryValidationBehaviour.LabelProperty, new Binding(".", source: subjectLabel));
			subjectEntry.Behaviors.Add(subjectValidation);
			form.Children.Add(subjectEntry);

			subjectValidationMessage.SetDynamicResource(StyleProperty, "FormValidationLabel");
			subjectValidationMessage.IsVisible = false;
			subjectValidationMessage.Text = Translate(Localization.TT.EMPTY_ENTRY_VALIDATION);
			form.Children.Add(subjectValidationMessage);

			commentLabel.Text = Translate(Localization.TT.APPEAL_MESSAGE);
			commentLabel.SetDynamicResource(StyleProperty, "FormLabel");
			form.Children.Add(commentLabel);

			var commentEditor = new Editor
			{
				Placeholder = Translate(Localization.TT.YOUR_MESSAGE),
				AutoSize = EditorAutoSizeOption.TextChanges
			};
			commentEditor.SetBinding(Editor.TextProperty, "UserAppeal.Message");
			commentEditor.MinimumHeightRequest = 100;
			commentEditor.VerticalOptions = LayoutOptions.FillAndExpand;
			var commentValidation = new Behaviours.NotEmptyStringValidationBehaviour();
			commentValidation.SetBinding(Behaviours.BaseEntryValidationBehaviour.ValidationMessageLabelProperty, new Binding(".", source: commentValidationMessage));
			commentValidation.SetBinding(Behaviours.BaseEntryValidationBehaviour.IsValidationSuccessProperty, "CommentValidationOK");
			commentValidation.SetBinding(Behaviours.BaseEntryValidationBehaviour.IsValidationVisibleProperty, "IsShowValidation");
			commentValidation.SetBinding(Behaviours.BaseEntryValidationBehaviour.LabelProperty, new Binding(".", source: commentLabel));
			commentEditor.Behaviors.Add(commentValidation);
			form.Children.Add(commentEditor);

			commentValidationMessage.SetDynamicResource(StyleProperty, "FormValidationLabel");
			commentValidationMessage.IsVisible = false;
			commentValidationMessage.Text = Translate(Localization.TT.EMPTY_ENTRY_VALIDATION);
			form.Children.Add(commentValidationMessage);

			var attachmentLabel = new Label { Text = Translate(Localization.TT.ATTACHMENT) };
			attachmentLabel.SetDynamicResource(StyleProperty, "FormLabel");
			form.Children.Add(attachmentLabel);

			var fileSizeLabel = new Label();
			fileSizeLabel.SetDynamicResource(StyleProperty, "AccentLabel");
			fileSizeLabel.Text = Translate(Localization.TT.MAX_FILE_SIZE_6MB);
			form.Children.Add(fileSizeLabel);

			var attachButtons = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 10
			};
			attachButtons.Children.Add(CreateAttachmentButton("\uF0C6", "OpenFile"));
			attachButtons.Children.Add(CreateAttachmentButton("\uF030", "MakePhoto"));
			form.Children.Add(attachButtons);

			images.SetBinding(ItemsView.ItemsSourceProperty, "AttachmentModels");
			images.VerticalOptions = LayoutOptions.Start;
			images.HorizontalOptions = LayoutOptions.Start;
			images.ItemsLayout = LinearItemsLayout.Horizontal;
			images.ItemTemplate = CreateAttachmentTemplate();
			form.Children.Add(images);

			scroll.Content = form;
			rootGrid.Children.Add(scroll);

			var sendButton = new Button();
			Grid.SetRow(sendButton, 1);
			sendButton.SetDynamicResource(StyleProperty, "ButtonStyle1");
			sendButton.SetBinding(Button.CommandProperty, "SendCommand");
			sendButton.Text = Translate(Localization.TT.SEND_APPEAL);
			sendButton.HorizontalOptions = LayoutOptions.Fill;
			sendButton.SetBinding(IsEnabledProperty, "NotBusy");
			rootGrid.Children.Add(sendButton);

			Content = rootGrid;
		}

		private DataTemplate CreateAttachmentTemplate()
		{
			return new DataTemplate(() =>
			{
				var attachment = new AttachmentView
				{
					HorizontalOptions = LayoutOptions.Start,
					HeightRequest = 100d,
					VerticalOptions = LayoutOptions.Start
				};

				var removeIcon = new FontImageSource
				{
					Glyph = "\uF057",
					Size = 24d
				};
				removeIcon.SetDynamicResource(FontImageSource.ColorProperty, "ErrorColor");
				removeIcon.SetDynamicResource(FontImageSource.FontFamilyProperty, "FontAwesomeSolid");

				var removeButton = new Button
				{
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Start,
					WidthRequest = 36d,
					Margin = new Thickness(0d, -7d, 3d, 0d),
					MinimumWidthRequest = 36d,
					MinimumHeightRequest = 36d,
					BackgroundColor = Color.Transparent,
					ImageSource = removeIcon
				};
				// Both children share one grid cell, so the button overlays the attachment's
				// top-right corner.
				Grid.SetColumn(removeButton, 0);
				// An item's own BindingContext is the attachment, so the command is reached
				// through the list's context; "." passes that attachment as parameter.
				removeButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.RemoveImage", source: images));
				removeButton.SetBinding(Button.CommandParameterProperty, new Binding("."));

				var container = new Grid
				{
					Margin = new Thickness(0d, 0d, 5d, 0d)
				};
				container.Children.Add(attachment);
				container.Children.Add(removeButton);
				return container;
			});
		}

		private Button CreateAttachmentButton(string glyph, string commandPath)
		{
			var button = new Button
			{
				BackgroundColor = Color.Transparent,
				Padding = new Thickness(10),
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				BorderWidth = 1
			};
			button.SetValue(Button.BorderRadiusProperty, 1);
			button.SetDynamicResource(Button.BorderColorProperty, "PrimaryColor");
			button.WidthRequest = 60;
			button.HeightRequest = 60;
			button.SetBinding(Button.CommandProperty, commandPath);
			var negateBoolean = (IValueConverter)Application.Current.Resources["negateBoolean"];
			// The application resource "negateBoolean" makes these buttons enabled only while
			// IsBusy is false.
			button.SetBinding(IsEnabledProperty, new Binding("IsBusy", converter: negateBoolean));

			var icon = new FontImageSource();
			icon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
			icon.Glyph = glyph;
			icon.Size = 24;
			icon.SetDynamicResource(FontImageSource.FontFamilyProperty, "FontAwesomeSolid");
			button.ImageSource = icon;
			return button;
		}

		private static string Translate(Localization.TT key)
		{
			// Calls the markup extension directly to get the translated text once, at
			// construction.
			return (string)((IMarkupExtension)new Localization.Label { TT = key }).ProvideValue(null);
		}
	}
}
