// Stand-in for Xamarin.CommunityToolkit (not served here): XCT.Init, TabView/TabViewItem (a row of
// tab buttons above the selected item's content) and UserStoppedTypingBehavior.
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Behaviors")]

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init() { }
    }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum TabStripPlacement { Top, Bottom }

    [ContentProperty(nameof(TabItems))]
    public class TabView : ContentView
    {
        /// <summary>
        /// TabIndicatorColor is stored but never drawn here, whereas the toolkit's TabView paints
        /// an indicator under the selected tab in this color.
        /// </summary>
        public static readonly BindableProperty TabIndicatorColorProperty =
            BindableProperty.Create(nameof(TabIndicatorColor), typeof(Color), typeof(TabView), Color.Default);

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabView), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((TabView)b).Refresh());

        readonly StackLayout strip = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        readonly Grid items = new Grid();
        readonly StackLayout layout = new StackLayout { Spacing = 0 };

        public TabView()
        {
            TabItems.CollectionChanged += (s, e) =>
            {
                foreach (TabViewItem item in e.NewItems ?? new TabViewItem[0])
                    item.PropertyChanged += (sender, args) => Refresh();
                Rebuild();
            };
            Rebuild();
            Content = layout;
        }

        public ObservableCollection<TabViewItem> TabItems { get; } = new ObservableCollection<TabViewItem>();

        /// <summary>
        /// This is a plain property read only by Rebuild, which runs when TabItems change, so
        /// setting it later doesn't move the strip; the toolkit's TabStripPlacement is bindable.
        /// </summary>
        public TabStripPlacement TabStripPlacement { get; set; }

        /// <summary>
        /// This is stored but ignored because no swipe gestures are handled here, while the
        /// toolkit's TabView lets the user swipe between tabs when it is true.
        /// </summary>
        public bool IsSwipeEnabled { get; set; } = true;

        public Color TabIndicatorColor
        {
            get => (Color)GetValue(TabIndicatorColorProperty);
            set => SetValue(TabIndicatorColorProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        void Rebuild()
        {
            strip.Children.Clear();
            items.Children.Clear();
            foreach (var item in TabItems)
            {
                var tab = item;
                var button = new Button { Text = tab.Text, FontSize = tab.FontSize, BackgroundColor = Color.Transparent };
                button.Clicked += (s, e) => SelectedIndex = TabItems.IndexOf(tab);
                strip.Children.Add(button);
                items.Children.Add(tab);
            }
            layout.Children.Clear();
            layout.Children.Add(TabStripPlacement == TabStripPlacement.Top ? (View)strip : items);
            layout.Children.Add(TabStripPlacement == TabStripPlacement.Top ? (View)items : strip);
            Refresh();
        }

        void Refresh()
        {
            for (int i = 0; i < TabItems.Count && i < strip.Children.Count; i++)
            {
                var tab = TabItems[i];
                tab.IsSelected = i == SelectedIndex;
                tab.IsVisible = tab.IsSelected;
                var button = (Button)strip.Children[i];
                button.Text = tab.Text;
                button.TextColor = tab.IsSelected ? tab.TextColorSelected : tab.TextColor;
            }
        }
    }

    public class TabViewItem : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(TabViewItem), null);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TabViewItem), Color.Default);

        public static readonly BindableProperty TextColorSelectedProperty =
            BindableProperty.Create(nameof(TextColorSelected), typeof(Color), typeof(TabViewItem), Color.Default);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(TabViewItem), 14d);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public Color TextColorSelected
        {
            get => (Color)GetValue(TextColorSelectedProperty);
            set => SetValue(TextColorSelectedProperty, value);
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public bool IsSelected { get; internal set; }
    }
}

namespace Xamarin.CommunityToolkit.Behaviors
{
    /// <summary>
    /// Runs Command (with CommandParameter, else the text) once the text has not changed for
    /// StoppedTypingTimeThreshold ms and is at least MinimumLengthThreshold long. Takes the
    /// BindingContext of the view it is attached to.
    /// </summary>
    public class UserStoppedTypingBehavior : Behavior<InputView>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(UserStoppedTypingBehavior));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(UserStoppedTypingBehavior));

        public static readonly BindableProperty StoppedTypingTimeThresholdProperty =
            BindableProperty.Create(nameof(StoppedTypingTimeThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 1000);

        public static readonly BindableProperty MinimumLengthThresholdProperty =
            BindableProperty.Create(nameof(MinimumLengthThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 0);

        public static readonly BindableProperty ShouldDismissKeyboardAutomaticallyProperty =
            BindableProperty.Create(nameof(ShouldDismissKeyboardAutomatically), typeof(bool), typeof(UserStoppedTypingBehavior), false);

        CancellationTokenSource typing;
        InputView view;

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public int StoppedTypingTimeThreshold
        {
            get => (int)GetValue(StoppedTypingTimeThresholdProperty);
            set => SetValue(StoppedTypingTimeThresholdProperty, value);
        }

        public int MinimumLengthThreshold
        {
            get => (int)GetValue(MinimumLengthThresholdProperty);
            set => SetValue(MinimumLengthThresholdProperty, value);
        }

        public bool ShouldDismissKeyboardAutomatically
        {
            get => (bool)GetValue(ShouldDismissKeyboardAutomaticallyProperty);
            set => SetValue(ShouldDismissKeyboardAutomaticallyProperty, value);
        }

        protected override void OnAttachedTo(InputView bindable)
        {
            base.OnAttachedTo(bindable);
            view = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(InputView bindable)
        {
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            bindable.TextChanged -= OnTextChanged;
            view = null;
            base.OnDetachingFrom(bindable);
        }

        void OnViewBindingContextChanged(object sender, EventArgs e) => BindingContext = view?.BindingContext;

        async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            typing?.Cancel();
            var current = typing = new CancellationTokenSource();
            try { await Task.Delay(StoppedTypingTimeThreshold, current.Token); }
            catch (TaskCanceledException) { return; }

            var text = e.NewTextValue ?? "";
            if (text.Length < MinimumLengthThreshold) return;
            Device.BeginInvokeOnMainThread(() =>
            {
                if (current.IsCancellationRequested) return;
                if (ShouldDismissKeyboardAutomatically) view?.Unfocus();
                var parameter = CommandParameter ?? text;
                if (Command?.CanExecute(parameter) ?? false) Command.Execute(parameter);
            });
        }
    }
}
