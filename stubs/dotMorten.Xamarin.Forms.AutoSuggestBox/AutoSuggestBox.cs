// Stand-in for dotMorten.Xamarin.Forms.AutoSuggestBox (not served here): a text entry with a list
// of suggestion buttons under it (each shows its item's ToString()). Typing raises TextChanged
// with reason UserInput; tapping a suggestion raises SuggestionChosen and QuerySubmitted; the
// entry's Completed raises QuerySubmitted with no chosen suggestion.
using System.Collections;
using System.Linq;

namespace dotMorten.Xamarin.Forms
{
    public enum AutoSuggestionBoxTextChangeReason { UserInput, ProgrammaticChange, SuggestionChosen }

    public class AutoSuggestBoxTextChangedEventArgs : System.EventArgs
    {
        internal AutoSuggestBoxTextChangedEventArgs(AutoSuggestionBoxTextChangeReason reason) { Reason = reason; }

        public AutoSuggestionBoxTextChangeReason Reason { get; }
    }

    public class AutoSuggestBoxSuggestionChosenEventArgs : System.EventArgs
    {
        internal AutoSuggestBoxSuggestionChosenEventArgs(object selectedItem) { SelectedItem = selectedItem; }

        public object SelectedItem { get; }
    }

    public class AutoSuggestBoxQuerySubmittedEventArgs : System.EventArgs
    {
        internal AutoSuggestBoxQuerySubmittedEventArgs(string queryText, object chosenSuggestion)
        {
            QueryText = queryText;
            ChosenSuggestion = chosenSuggestion;
        }

        public string QueryText { get; }
        public object ChosenSuggestion { get; }
    }

    public class AutoSuggestBox : global::Xamarin.Forms.ContentView
    {
        public static readonly global::Xamarin.Forms.BindableProperty TextProperty =
            global::Xamarin.Forms.BindableProperty.Create(nameof(Text), typeof(string), typeof(AutoSuggestBox), "",
                global::Xamarin.Forms.BindingMode.TwoWay, propertyChanged: (b, o, n) => ((AutoSuggestBox)b).OnTextChanged((string)n));

        public static readonly global::Xamarin.Forms.BindableProperty TextColorProperty =
            global::Xamarin.Forms.BindableProperty.Create(nameof(TextColor), typeof(global::Xamarin.Forms.Color), typeof(AutoSuggestBox),
                global::Xamarin.Forms.Color.Default, propertyChanged: (b, o, n) => ((AutoSuggestBox)b).entry.TextColor = (global::Xamarin.Forms.Color)n);

        public static readonly global::Xamarin.Forms.BindableProperty PlaceholderTextProperty =
            global::Xamarin.Forms.BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(AutoSuggestBox), null,
                propertyChanged: (b, o, n) => ((AutoSuggestBox)b).entry.Placeholder = (string)n);

        public static readonly global::Xamarin.Forms.BindableProperty PlaceholderTextColorProperty =
            global::Xamarin.Forms.BindableProperty.Create(nameof(PlaceholderTextColor), typeof(global::Xamarin.Forms.Color), typeof(AutoSuggestBox),
                global::Xamarin.Forms.Color.Default, propertyChanged: (b, o, n) => ((AutoSuggestBox)b).entry.PlaceholderColor = (global::Xamarin.Forms.Color)n);

        public static readonly global::Xamarin.Forms.BindableProperty ItemsSourceProperty =
            global::Xamarin.Forms.BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(AutoSuggestBox), null,
                propertyChanged: (b, o, n) => ((AutoSuggestBox)b).ShowSuggestions());

        readonly global::Xamarin.Forms.Entry entry = new global::Xamarin.Forms.Entry();
        readonly global::Xamarin.Forms.StackLayout suggestions = new global::Xamarin.Forms.StackLayout { Spacing = 0 };
        AutoSuggestionBoxTextChangeReason reason = AutoSuggestionBoxTextChangeReason.ProgrammaticChange;

        public AutoSuggestBox()
        {
            entry.TextChanged += (s, e) =>
            {
                if ((e.NewTextValue ?? "") == (Text ?? "")) return;
                reason = AutoSuggestionBoxTextChangeReason.UserInput;
                Text = e.NewTextValue;
            };
            entry.Completed += (s, e) => QuerySubmitted?.Invoke(this, new AutoSuggestBoxQuerySubmittedEventArgs(Text, null));
            Content = new global::Xamarin.Forms.StackLayout { Spacing = 0, Children = { entry, suggestions } };
        }

        public event System.EventHandler<AutoSuggestBoxTextChangedEventArgs> TextChanged;
        public event System.EventHandler<AutoSuggestBoxSuggestionChosenEventArgs> SuggestionChosen;
        public event System.EventHandler<AutoSuggestBoxQuerySubmittedEventArgs> QuerySubmitted;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public global::Xamarin.Forms.Color TextColor
        {
            get => (global::Xamarin.Forms.Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        public global::Xamarin.Forms.Color PlaceholderTextColor
        {
            get => (global::Xamarin.Forms.Color)GetValue(PlaceholderTextColorProperty);
            set => SetValue(PlaceholderTextColorProperty, value);
        }

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        void OnTextChanged(string text)
        {
            var why = reason;
            reason = AutoSuggestionBoxTextChangeReason.ProgrammaticChange;
            if ((entry.Text ?? "") != (text ?? "")) entry.Text = text;
            TextChanged?.Invoke(this, new AutoSuggestBoxTextChangedEventArgs(why));
        }

        void ShowSuggestions()
        {
            suggestions.Children.Clear();
            foreach (var item in ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                var button = new global::Xamarin.Forms.Button { Text = item?.ToString() };
                button.Clicked += (s, e) => Choose(item);
                suggestions.Children.Add(button);
            }
        }

        /// <summary>
        /// Choosing a suggestion here leaves Text as it was and raises no TextChanged with reason
        /// SuggestionChosen, so QueryText is whatever was typed; the library, with
        /// UpdateTextOnSelect at its default of true, first puts the chosen item's text into the
        /// box.
        /// </summary>
        void Choose(object item)
        {
            SuggestionChosen?.Invoke(this, new AutoSuggestBoxSuggestionChosenEventArgs(item));
            suggestions.Children.Clear();
            QuerySubmitted?.Invoke(this, new AutoSuggestBoxQuerySubmittedEventArgs(Text, item));
        }
    }
}
