// The phone's display: prints what is on screen as text and numbers everything a user can act on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Google.Android.Material.BottomNavigation;
using Xamarin.Forms;
using FormsCarouselView = Xamarin.Forms.CarouselView;
using Xamarin.Forms.Internals;
using AndroidPlatform = Xamarin.Forms.Platform.Android.Platform;

namespace PhoneStandIn
{
    /// <summary>Something the user can act on, by its number on the last screen.</summary>
    sealed class Target
    {
        public string Kind;      // button, tap, link, entry, switch, picker, date, time, radio, item, toolbar
        public object Element;   // the view, cell, span or toolbar item
        public object Owner;     // items view / label of a span
        public object Item;      // the data item of a list row
        public int Group = -1, Index = -1;
    }

    sealed class Screen
    {
        static readonly ConditionalWeakTable<object, Dictionary<object, View>> itemViews = new ConditionalWeakTable<object, Dictionary<object, View>>();
        readonly StringBuilder text = new StringBuilder();
        public readonly List<Target> Targets = new List<Target>();
        public IReadOnlyList<ShellSection> Sections = new ShellSection[0];
        /// <summary>Set when showing the screen changed the app (as a renderer would, e.g. a carousel's first item).</summary>
        public bool Changed;

        public override string ToString() => text.ToString();

        int Add(Target t) { Targets.Add(t); return Targets.Count; }

        void Line(int depth, string s)
        {
            var indent = new string(' ', depth * 2);
            text.Append(indent).Append(s.Replace("\r\n", "\n").Replace("\n", "\n" + indent + "  ")).Append('\n');
        }

        public void Render(AndroidPlatform platform)
        {
            var page = platform?.Shown.LastOrDefault();
            if (page == null) { Line(0, "(nothing on screen)"); return; }
            var root = platform.Shown[0];
            // the colour behind the page: its own, its content's, the root's, else the window's (DayNight theme)
            var bg = new[] { page.BackgroundColor, (page as ContentPage)?.Content?.BackgroundColor ?? Color.Default, root.BackgroundColor }.FirstOrDefault(c => !c.IsDefault);
            bool dark = bg.IsDefault ? Application.Current?.RequestedTheme == OSAppTheme.Dark : bg.Luminosity < 0.5;
            Line(0, $"== {(string.IsNullOrEmpty(page.Title) ? "" : page.Title + " ")}({page.GetType().Name}) == [{(dark ? "dark" : "light")}]" + (page.IsBusy ? " (busy)" : "")
                + (Android.App.ActivityThread.Current?.RequestedOrientation == Android.Content.PM.ScreenOrientation.Landscape ? " [landscape]" : ""));
            if (root is Shell shell && platform.BottomNavigationView() is BottomNavigationView bar && Shell.GetTabBarIsVisible(page))
                RenderTabs(shell, bar);
            var toolbar = platform.Shown.SelectMany(p => p.ToolbarItems).ToList();
            if (toolbar.Count > 0)
                Line(0, "toolbar: " + string.Join(" | ", toolbar.Select(t =>
                    $"[{Add(new Target { Kind = "toolbar", Element = t })}] {t.Text ?? Source(t.IconImageSource)}" + (t.IsEnabled ? "" : " (disabled)"))));
            if ((Shell.GetTitleView(page) ?? NavigationPage.GetTitleView(page)) is View titleView) Walk(titleView, 0);
            foreach (var child in Children(page)) Walk(child, 0);
            foreach (var d in platform.Dialogs) RenderDialog(d);
        }

        void RenderTabs(Shell shell, BottomNavigationView bar)
        {
            Sections = ((IShellItemController)shell.CurrentItem).GetItems().ToList();
            var tabs = new List<string>();
            for (int i = 0; i < bar.Menu.Size(); i++)
            {
                var item = bar.Menu.GetItem(i);
                // A real bar draws an accent colour on a tab; here a tab is marked (!) whenever
                // its icon has a tint or a colour filter.
                bool accent = item.Icon.ColorFilter != null || item.Icon.Tint != null;
                tabs.Add((item.IsChecked ? ">" : "") + $"{i + 1} {item.Title}" + (accent ? " (!)" : ""));
            }
            Line(0, "tabs: " + string.Join(" | ", tabs));
        }

        void RenderDialog(object d)
        {
            switch (d)
            {
                case AlertArguments a:
                    Line(0, "-- alert: " + a.Title);
                    if (!string.IsNullOrEmpty(a.Message)) Line(1, a.Message);
                    Line(1, "answer: " + string.Join(" | ", new[] { a.Accept, a.Cancel }.Where(s => s != null)));
                    break;
                case ActionSheetArguments s:
                    Line(0, "-- choose: " + s.Title);
                    Line(1, "answer: " + string.Join(" | ", (s.Buttons ?? new string[0]).Concat(new[] { s.Destruction, s.Cancel }).Where(b => b != null)));
                    break;
                case PromptArguments p:
                    Line(0, "-- prompt: " + p.Title);
                    if (!string.IsNullOrEmpty(p.Message)) Line(1, p.Message);
                    Line(1, $"answer <text> ({p.Placeholder}{(string.IsNullOrEmpty(p.InitialValue) ? "" : ", now: " + p.InitialValue)})" + (p.Cancel != null ? " | " + p.Cancel : ""));
                    break;
            }
        }

        static IEnumerable<Element> Children(Element e)
        {
            var children = ((IElementController)e).LogicalChildren.ToList();
            if (e is Grid)
                return children.OrderBy(c => c is BindableObject b ? Grid.GetRow(b) : 0).ThenBy(c => c is BindableObject b ? Grid.GetColumn(b) : 0);
            return children;
        }

        static string Num(int n) => n > 0 ? $"[{n}] " : "";

        void Walk(Element e, int depth)
        {
            if (e is VisualElement ve && (!ve.IsVisible || ve.Opacity <= 0)) return;
            int n = 0;
            if (e is View v && !(e is Button) && !(e is ImageButton) && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                n = Add(new Target { Kind = "tap", Element = e });
            string off = e is VisualElement v2 && !v2.IsEnabled ? " (disabled)" : "";
            switch (e)
            {
                case Label l:
                    var t = LabelText(l);
                    if (t.Length > 0 || n > 0) Line(depth, Num(n) + t + off);
                    foreach (var span in l.FormattedText?.Spans.Where(s => s.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) ?? Enumerable.Empty<Span>())
                        Line(depth + 1, $"[{Add(new Target { Kind = "link", Element = span, Owner = l })}] link: {span.Text}");
                    return;
                case Button b:
                    Line(depth, $"[{Add(new Target { Kind = "button", Element = b })}] button: {(string.IsNullOrWhiteSpace(b.Text) ? "image " + Source(b.ImageSource) : Icons(Transform(b.Text, b.TextTransform)))}{off}");
                    return;
                case ImageButton ib:
                    Line(depth, $"[{Add(new Target { Kind = "button", Element = ib })}] image button: {Source(ib.Source)}{off}");
                    return;
                case Entry en:
                    Line(depth, $"[{Add(new Target { Kind = "entry", Element = en })}] entry \"{en.Placeholder}\": {(en.IsPassword ? new string('•', en.Text?.Length ?? 0) : en.Text)}{off}");
                    return;
                case Editor ed:
                    Line(depth, $"[{Add(new Target { Kind = "entry", Element = ed })}] editor \"{ed.Placeholder}\": {ed.Text}{off}");
                    return;
                case SearchBar sb:
                    Line(depth, $"[{Add(new Target { Kind = "entry", Element = sb })}] search \"{sb.Placeholder}\": {sb.Text}{off}");
                    return;
                case Switch sw:
                    Line(depth, $"[{Add(new Target { Kind = "switch", Element = sw })}] switch: {(sw.IsToggled ? "on" : "off")}{off}");
                    return;
                case CheckBox cb:
                    Line(depth, $"[{Add(new Target { Kind = "switch", Element = cb })}] checkbox: {(cb.IsChecked ? "on" : "off")}{off}");
                    return;
                case RadioButton rb:
                    Line(depth, $"[{Add(new Target { Kind = "radio", Element = rb })}] radio: {(rb.IsChecked ? "(•)" : "( )")} {rb.Content}{off}");
                    return;
                case Picker p:
                    var items = p.Items.Select((s, i) => $"{i}: {s}").ToList();
                    Line(depth, $"[{Add(new Target { Kind = "picker", Element = p })}] picker \"{p.Title}\": {(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "")}{off}");
                    if (items.Count > 0) Line(depth + 1, "choices: " + string.Join(" | ", items));
                    return;
                case DatePicker dp:
                    Line(depth, $"[{Add(new Target { Kind = "date", Element = dp })}] date: {dp.Date:yyyy-MM-dd}{off}");
                    return;
                case TimePicker tp:
                    Line(depth, $"[{Add(new Target { Kind = "time", Element = tp })}] time: {tp.Time:hh\\:mm}{off}");
                    return;
                case Slider sl:
                    // A real slider can be dragged, but here it is only printed and gets no
                    // number, so it can never be picked as a target.
                    Line(depth, $"slider: {sl.Value}");
                    return;
                case ActivityIndicator ai:
                    if (ai.IsRunning) Line(depth, "(busy)");
                    return;
                case Image im:
                    if (im.Source != null) Line(depth, Num(n) + "image: " + Source(im.Source));
                    return;
                // A real web view draws the page; here it shows only its address, or its HTML with
                // the tags stripped and cut to 300 characters, and nothing inside it gets a
                // number.
                case WebView wv:
                    Line(depth, "web: " + (wv.Source is UrlWebViewSource u ? u.Url : wv.Source is HtmlWebViewSource h ? "(html) " + Shorten(StripHtml(h.Html)) : ""));
                    return;
                case ListView lv:
                    RenderListView(lv, depth);
                    return;
                case TableView tv:
                    RenderTable(tv, depth);
                    return;
                case ItemsView iv:
                    RenderItems(iv, iv.ItemsSource, iv.ItemTemplate, depth, iv);
                    return;
                // On a real screen these draw dots or a coloured area; here they print nothing at
                // all.
                case IndicatorView _:
                case BoxView _:
                    return;
            }
            var type = e.GetType();
            var children = Children(e).ToList();
            if (children.Count == 0 && !(e is Layout))
            {
                // views of other libraries that draw themselves: their items, image or text
                if (type.GetProperty("ItemsSource")?.GetValue(e) is IEnumerable source)
                {
                    RenderItems(e, source, type.GetProperty("ItemTemplate")?.GetValue(e) as DataTemplate, depth, null);
                    return;
                }
                if (type.GetProperty("Source")?.GetValue(e) is ImageSource src)
                {
                    Line(depth, Num(n) + "image: " + Source(src));
                    return;
                }
                if (type.GetProperty("Text") is PropertyInfo tp2 && tp2.PropertyType == typeof(string) && tp2.CanWrite)
                {
                    var ph = (type.GetProperty("PlaceholderText") ?? type.GetProperty("Placeholder"))?.GetValue(e);
                    Line(depth, $"[{Add(new Target { Kind = "entry", Element = e })}] {type.Name} \"{ph}\": {tp2.GetValue(e)}{off}");
                    return;
                }
            }
            if (n > 0) Line(depth, $"[{n}] tap:{off}");
            foreach (var child in children) Walk(child, depth + (n > 0 ? 1 : 0));
        }

        void RenderListView(ListView lv, int depth)
        {
            var til = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            WalkHeader(lv.Header, lv.HeaderTemplate, lv, depth);
            if (lv.IsGroupingEnabled)
            {
                for (int g = 0; g < til.Count; g++)
                {
                    var group = til.GetGroup(g);
                    if (group.HeaderContent != null) RenderCell(group.HeaderContent, depth, null);
                    for (int i = 0; i < group.Count; i++)
                        RenderCell(group[i], depth + 1, new Target { Kind = "item", Element = group[i], Owner = lv, Group = g, Index = i });
                }
            }
            else
            {
                for (int i = 0; i < til.Count; i++)
                    RenderCell(til[i], depth, new Target { Kind = "item", Element = til[i], Owner = lv, Index = i });
            }
            WalkHeader(lv.Footer, lv.FooterTemplate, lv, depth);
        }

        void RenderTable(TableView tv, int depth)
        {
            foreach (var section in tv.Root)
            {
                if (!string.IsNullOrEmpty(section.Title)) Line(depth, section.Title);
                foreach (var cell in section)
                    RenderCell(cell, depth, new Target { Kind = "item", Element = cell, Owner = tv });
            }
        }

        void RenderCell(Cell cell, int depth, Target target)
        {
            if (cell is ViewCell vc && vc.View != null && !vc.View.IsVisible) return;
            var sel = target?.Owner is ListView lv && lv.SelectedItem != null && Equals(lv.SelectedItem, cell.BindingContext) ? " (selected)" : "";
            switch (cell)
            {
                case SwitchCell sc:
                    Line(depth, $"[{Add(new Target { Kind = "switch", Element = sc })}] switch: {(sc.On ? "on" : "off")} {sc.Text}");
                    return;
                case EntryCell ec:
                    Line(depth, $"[{Add(new Target { Kind = "entry", Element = ec })}] entry \"{ec.Placeholder}\": {ec.Label} {ec.Text}");
                    return;
                case TextCell tc:
                    var img = tc is ImageCell ic && ic.ImageSource != null ? " [image: " + Source(ic.ImageSource) + "]" : "";
                    Line(depth, Num(target != null ? Add(target) : 0) + tc.Text + (string.IsNullOrEmpty(tc.Detail) ? "" : " / " + tc.Detail) + img + sel);
                    return;
                case ViewCell vc2:
                    Line(depth, (target != null ? $"[{Add(target)}] item:" : "-") + sel);
                    if (vc2.View != null) Walk(vc2.View, depth + 1);
                    return;
            }
        }

        void WalkHeader(object header, DataTemplate template, Element owner, int depth)
        {
            // a header or footer view is a logical child of the list on Android, so it has the list's context
            if (header is View hv)
            {
                BindableObject.SetInheritedBindingContext(hv, owner.BindingContext);
                Walk(hv, depth);
            }
            else if (header != null && template == null) Line(depth, header.ToString());
            else if (header != null) Walk(ItemView(owner, header, template, null), depth);
        }

        void RenderItems(Element owner, IEnumerable source, DataTemplate template, int depth, ItemsView iv)
        {
            var items = source?.Cast<object>().ToList() ?? new List<object>();
            if (iv is StructuredItemsView siv) WalkHeader(siv.Header, siv.HeaderTemplate, iv, depth);
            if (items.Count == 0 && iv != null)
            {
                if (iv.EmptyView is View ev) Walk(ev, depth);
                else if (iv.EmptyView != null) Line(depth, iv.EmptyView.ToString());
            }
            var carousel = iv as FormsCarouselView;
            if (carousel != null && carousel.CurrentItem == null && items.Count > 0)
            {
                // As a renderer would, an empty CurrentItem is filled from Position, clamped into
                // the item range, so a Position past the end picks the last item.
                carousel.SetValueFromRenderer(FormsCarouselView.CurrentItemProperty, items[Math.Max(0, Math.Min(carousel.Position, items.Count - 1))]);
                Changed = true;
            }
            bool grouped = iv is GroupableItemsView gv && gv.IsGrouped;
            for (int i = 0; i < items.Count; i++)
            {
                if (grouped)
                {
                    var gv2 = (GroupableItemsView)iv;
                    if (gv2.GroupHeaderTemplate != null) Walk(ItemView(iv, items[i], gv2.GroupHeaderTemplate, "header"), depth);
                    else Line(depth, items[i].ToString());
                    foreach (var child in (items[i] as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
                        RenderItem(iv, owner, child, template, depth + 1, i);
                    continue;
                }
                RenderItem(iv, owner, items[i], template, depth, i);
            }
            if (iv is StructuredItemsView siv2) WalkHeader(siv2.Footer, siv2.FooterTemplate, iv, depth);
        }

        void RenderItem(ItemsView iv, Element owner, object item, DataTemplate template, int depth, int index)
        {
            bool selectable = iv is FormsCarouselView || (iv is SelectableItemsView s && s.SelectionMode != SelectionMode.None) || iv == null;
            string mark = iv is FormsCarouselView c ? (Equals(c.CurrentItem, item) ? " (current)" : "")
                : iv is SelectableItemsView s2 && (Equals(s2.SelectedItem, item) || (s2.SelectedItems?.Contains(item) ?? false)) ? " (selected)" : "";
            Line(depth, (selectable ? $"[{Add(new Target { Kind = "item", Element = owner, Owner = owner, Item = item, Index = index })}] item:" : "-") + mark);
            if (template == null) Line(depth + 1, item?.ToString() ?? "");
            else Walk(ItemView(owner, item, template, null), depth + 1);
        }

        /// <summary>The item's template filled with its data, made once per item as a recycler would keep it.</summary>
        static View ItemView(Element owner, object item, DataTemplate template, string role)
        {
            // A recycler reuses a small pool of views, but here every item (or role and item pair)
            // keeps its own view for as long as the owner lives, held in a weak table keyed by the
            // owner. A kept view is used again only while its binding context is still that same
            // item.
            var views = itemViews.GetOrCreateValue(owner);
            var key = (object)(role == null ? item : Tuple.Create(role, item)) ?? "(null)";
            if (views.TryGetValue(key, out var view) && view.BindingContext == item) return view;
            var content = template.SelectDataTemplate(item, owner).CreateContent();
            view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            if (owner is ItemsView iv) iv.AddLogicalChild(view);
            else view.Parent = owner;
            views[key] = view;
            return view;
        }

        static string LabelText(Label l)
        {
            var t = l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text ?? "";
            if (l.TextType == TextType.Html) t = StripHtml(t);
            return Icons(Transform(t, l.TextTransform)).Trim();
        }

        // Icon-font glyphs (private use area) the app shows, by their Font Awesome names.
        static readonly Dictionary<string, string> iconNames = "f004 heart f005 star f017 clock f019 download f023 lock f029 qrcode f030 camera f039 menu f042 contrast f044 edit f04b play f054 next f055 add f057 close f058 ok f05a info f060 back f06a warning f06e eye f071 warning f084 key f095 phone f09d card f0c6 attach f0c8 square f0e0 mail f111 circle f118 smile f12a alert f14a checked f15c file f192 radio f1b9 car f1d8 send f1e0 share f2f1 refresh f560 done f015 home f681 poll f0e4 meter f086 comments f571 invoice f0ad wrench f1ea news f1da history f0c0 users"
            .Split(' ').Select((w, i) => (w, i)).GroupBy(x => x.i / 2).ToDictionary(g => g.First().w, g => g.Last().w);

        /// <summary>
        /// A real screen draws these private-use glyphs with the icon font; here each one becomes
        /// (icon:name), or (icon:) with its four-digit hex code when the table has no name for it.
        /// </summary>
        static string Icons(string s) => s == null ? null : Regex.Replace(s, "[\uE000-\uF8FF]",
            m => "(icon:" + (iconNames.TryGetValue(((int)m.Value[0]).ToString("x4"), out var name) ? name : ((int)m.Value[0]).ToString("x4")) + ")");

        static string Transform(string s, TextTransform t) =>
            s == null ? null : t == TextTransform.Uppercase ? s.ToUpperInvariant() : t == TextTransform.Lowercase ? s.ToLowerInvariant() : s;

        static string StripHtml(string html) =>
            WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html ?? "", @"<(br|/p|/div|/li)\s*/?>", "\n", RegexOptions.IgnoreCase), "<[^>]+>", "")).Trim();

        static string Shorten(string s) => s.Length > 300 ? s.Substring(0, 300) + "…" : s;

        public static string Source(ImageSource s)
        {
            switch (s)
            {
                case null: return "";
                case FileImageSource f: return f.File;
                case UriImageSource u: return u.Uri?.ToString();
                case FontImageSource g: return Icons(g.Glyph);
                default:
                    if (s.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object)) return s.ToString();
                    var p = s.GetType().GetProperties().FirstOrDefault(pi => pi.PropertyType == typeof(string) || pi.PropertyType == typeof(Uri));
                    return p?.GetValue(s)?.ToString() ?? "(" + s.GetType().Name + ")";
            }
        }
    }
}
