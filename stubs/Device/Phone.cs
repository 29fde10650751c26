// The phone stand-in: installs the app head (003), launches its main activity on a main loop, and lets
// a user (or a test) act on the screen with text commands. Usable in process: Phone.Start(), Run(), Screen().
using System;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using FormsCarouselView = Xamarin.Forms.CarouselView;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AndroidPlatform = Xamarin.Forms.Platform.Android.Platform;

namespace PhoneStandIn
{
    /// <summary>
    /// The phone as tests and the console use it. Each Start is a fresh app process: the app and all it loads
    /// (Xamarin.Forms included) live in a load context of their own, so no static state is left over from an
    /// earlier phone in the same process. Run one phone at a time.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        readonly object core;

        Phone(object core) { this.core = core; }

        /// <summary>Installs the app (default: the 003 head next to this program), launches it and waits until it is idle.</summary>
        public static Phone Start(string appPath = null)
        {
            var process = new AppProcess(AppContext.BaseDirectory, appPath == null ? null : Path.GetDirectoryName(Path.GetFullPath(appPath)));
            var type = process.LoadFromAssemblyName(typeof(PhoneCore).Assembly.GetName()).GetType(typeof(PhoneCore).FullName);
            return new Phone(Call(type, null, nameof(PhoneCore.Start), appPath));
        }

        /// <summary>What the start printed: the launch and the first screen.</summary>
        public string StartOutput => (string)Call(core.GetType(), core, "get_" + nameof(PhoneCore.StartOutput));
        /// <summary>The app's process has ended (killed, closed with back, quit).</summary>
        public bool Ended => (bool)Call(core.GetType(), core, "get_" + nameof(PhoneCore.Ended));
        /// <summary>Errors the app did not catch (on Android each would have crashed it).</summary>
        public List<string> Errors => (List<string>)Call(core.GetType(), core, "get_" + nameof(PhoneCore.Errors));
        /// <summary>Runs one command, waits until the app is idle and returns the screen (see PhoneCore.Run).</summary>
        public string Run(string command) => (string)Call(core.GetType(), core, nameof(PhoneCore.Run), command);
        /// <summary>The current screen.</summary>
        public string Screen() => (string)Call(core.GetType(), core, nameof(PhoneCore.Screen));
        /// <summary>Keeps the app running for a while without printing.</summary>
        public void Pump(TimeSpan time) => Call(core.GetType(), core, nameof(PhoneCore.Pump), time);
        public void Dispose() => Call(core.GetType(), core, nameof(PhoneCore.Dispose));

        static object Call(Type type, object target, string name, params object[] args)
        {
            try { return type.GetMethod(name).Invoke(target, args); }
            catch (TargetInvocationException e) when (e.InnerException != null) { throw e.InnerException; }
        }

        /// <summary>The app process: loads the program's and the app's assemblies afresh; the framework is shared.</summary>
        sealed class AppProcess : AssemblyLoadContext
        {
            readonly string[] folders;

            public AppProcess(params string[] folders) : base("app process") { this.folders = folders.Where(f => f != null).ToArray(); }

            protected override Assembly Load(AssemblyName name) =>
                folders.Select(f => Path.Combine(f, name.Name + ".dll")).Where(File.Exists).Select(LoadFromAssemblyPath).FirstOrDefault();
        }
    }

    /// <summary>The phone inside the app process: main loop, screen and commands.</summary>
    public sealed class PhoneCore : IDisposable
    {
        public const string AppAssembly = "Welnolin.SmartCitySpace.Evdadex.Android.dll";
        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300), Settle = TimeSpan.FromSeconds(4), Limit = TimeSpan.FromSeconds(60);

        readonly StringBuilder captured = new StringBuilder(), events = new StringBuilder();
        Looper looper;
        Screen last;

        PhoneCore() { }

        /// <summary>Errors the app did not catch (on Android each would have crashed it).</summary>
        public List<string> Errors { get; } = new List<string>();
        public bool Ended => looper.QuitReason != null;
        public AndroidPlatform Platform => (ActivityThread.Current as FormsAppCompatActivity)?.Platform;
        /// <summary>What the start printed: the launch and the first screen.</summary>
        public string StartOutput { get; private set; }

        public static PhoneCore Start(string appPath = null)
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DEVICE_DATA")))
                Environment.SetEnvironmentVariable("DEVICE_DATA", Path.Combine(Path.GetTempPath(), "device-data"));
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("DEVICE_DATA"));
            HttpWatch.Install();
            // Android's locale data gives amounts two decimals ("N"); this machine's ICU data gives three.
            foreach (var name in new[] { "ru-RU", "en-US" })
                typeof(NumberFormatInfo).GetField("_numberDecimalDigits", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(CultureInfo.GetCultureInfo(name).NumberFormat, 2);
            var phone = new PhoneCore();
            using var capture = phone.Capture();
            phone.looper = Looper.Prepare();
            ActivityThread.Reset();
            phone.looper.UnhandledException += e =>
            {
                phone.Errors.Add(e.ToString());
                phone.Log("!! app error: " + e.GetType().Name + ": " + e.Message);
                Console.Error.WriteLine(e);
            };
            ActivityThread.ActivityStarted += a =>
            {
                var attr = a.GetType().GetCustomAttribute<ActivityAttribute>();
                phone.Log($"-- activity {a.GetType().Name}" + (attr?.Theme != null ? $" ({attr.Theme})" : ""));
            };
            AndroidPlatform.PageShown += phone.PageShown;
            var app = AssemblyLoadContext.GetLoadContext(typeof(PhoneCore).Assembly).LoadFromAssemblyPath(Path.GetFullPath(appPath ?? Path.Combine(AppContext.BaseDirectory, AppAssembly)));
            var launcher = ActivityThread.FindLauncher(app) ?? throw new InvalidOperationException("no MainLauncher activity in " + app.GetName().Name);
            phone.Log($"launching {launcher.GetCustomAttribute<ActivityAttribute>().Label} ({app.GetName().Name})");
            ActivityThread.Start(new Intent(ActivityThread.ApplicationContext, launcher));
            phone.WaitIdle(0, 0);
            phone.StartOutput = phone.Screen();
            return phone;
        }

        void PageShown(Page p)
        {
            if (p != null) Log($"-- shows {p.GetType().Name}" + (string.IsNullOrEmpty(p.Title) ? "" : $" \"{p.Title}\""));
        }

        void Log(string line) { lock (events) events.Append(line).Append('\n'); }

        /// <summary>Runs one command (tap N, type N text, pick N index, toggle N, date N yyyy-mm-dd, tab N, back,
        /// answer text, screen, wait [seconds], quit), waits until the app is idle and returns the screen.</summary>
        public string Run(string command)
        {
            if (Ended) return $"(app closed: {looper.QuitReason})\n";
            using var capture = Capture();
            string error = null;
            double wait = 0;
            var parts = (command ?? "").Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var verb = parts.Length > 0 ? parts[0].ToLowerInvariant() : "screen";
            var rest = parts.Length > 1 ? parts[1] : "";
            int baseline = looper.PendingOperations;
            if (verb == "wait") wait = rest.Length > 0 && double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var w) ? w : 1;
            else if (verb == "quit") Leave("quit");
            else if (verb != "screen") error = OnMain(() => Execute(verb, rest));
            if (error != null) Log("?? " + error);
            if (!Ended) WaitIdle(wait, baseline);
            return Screen();
        }

        /// <summary>The user leaves the app: it goes to sleep (and saves its properties), then the process ends.</summary>
        void Leave(string reason)
        {
            OnMain(() => { ActivityThread.HomePressed(); return 0; });
            WaitIdle(0, looper.PendingOperations);
            looper.Quit(reason);
        }

        /// <summary>Keeps the main loop running for a while without printing (between commands).</summary>
        public void Pump(TimeSpan time)
        {
            using var capture = Capture();
            var until = DateTime.UtcNow + time;
            while (!Ended && DateTime.UtcNow < until) looper.PumpOnce(Math.Max(1, (int)(until - DateTime.UtcNow).TotalMilliseconds));
        }

        /// <summary>The current screen (and whatever the app printed since the last one).</summary>
        public string Screen()
        {
            using var capture = Capture();
            var s = new Screen();
            if (!Ended)
            {
                for (int i = 0; i < 3; i++)
                {
                    s = new Screen();
                    var activity = ActivityThread.Current;
                    OnMain(() =>
                    {
                        if (activity is FormsAppCompatActivity f) s.Render(f.Platform);
                        else s.Render(null);
                        return 0;
                    });
                    if (!s.Changed) break;
                    WaitIdle(0, looper.PendingOperations);
                }
                last = s;
            }
            string head, output;
            lock (events) { head = events.ToString(); events.Clear(); }
            lock (captured) { output = captured.ToString(); captured.Clear(); }
            // console output goes to the log (logcat), except other apps opening (the stand-ins print "opened: <uri>")
            foreach (var l in output.Split('\n').Where(l => l.Length > 0))
                if (l.StartsWith("opened: ")) head += l + "\n";
                else Console.Error.WriteLine(l);
            return head + (Ended ? $"(app closed: {looper.QuitReason})\n" : s.ToString());
        }

        public void Dispose()
        {
            if (!Ended) Leave("phone switched off");
            AndroidPlatform.PageShown -= PageShown;
        }

        /// <summary>Idle: nothing queued for a while, no HTTP request in flight, and the async handlers the
        /// command started have finished (or a dialog waits for the user, or they keep running past a few seconds).</summary>
        void WaitIdle(double minSeconds, int baseline)
        {
            var start = DateTime.UtcNow;
            while (!Ended)
            {
                if (looper.PumpOnce(50)) continue;
                var now = DateTime.UtcNow;
                var elapsed = now - start;
                if (elapsed > Limit) break;
                if (elapsed.TotalSeconds < minSeconds || now - looper.LastActivity < Quiet || HttpWatch.InFlight > 0) continue;
                if (looper.PendingOperations > baseline && elapsed < Settle && (Platform?.Dialogs.Count ?? 0) == 0) continue;
                break;
            }
        }

        /// <summary>Runs f as a work item of the main loop (with its SynchronizationContext) and returns its result.</summary>
        T OnMain<T>(Func<T> f)
        {
            T result = default;
            bool done = false;
            looper.Post(() => { try { result = f(); } finally { done = true; } });
            while (!done && !Ended) looper.PumpOnce(50);
            return result;
        }

        string Execute(string verb, string rest)
        {
            var platform = Platform;
            var dialogs = platform?.Dialogs;
            if (verb == "answer") return dialogs?.Count > 0 ? Answer(dialogs, rest.Trim()) : "no dialog to answer";
            if (verb == "back")
            {
                if (dialogs?.Count > 0) Dismiss(dialogs);
                else ActivityThread.BackPressed();
                return null;
            }
            if (dialogs?.Count > 0) return "a dialog is open: answer it (or back)";
            if (verb == "tab")
            {
                var sections = last?.Sections ?? new ShellSection[0];
                if (!int.TryParse(rest, out var t) || t < 1 || t > sections.Count) return "no tab " + rest;
                var shellItem = (ShellItem)sections[t - 1].Parent;
                ((IShellItemController)shellItem).ProposeSection(sections[t - 1]);
                return null;
            }
            var args = rest.Split(new[] { ' ' }, 2);
            if (!int.TryParse(args[0], out var n) || last == null || n < 1 || n > last.Targets.Count) return $"no element {args[0]} on screen";
            var target = last.Targets[n - 1];
            var value = args.Length > 1 ? args[1] : "";
            if (target.Element is VisualElement ve && !ve.IsEnabled) return $"element {n} is disabled";
            switch (verb)
            {
                case "tap": return Tap(target);
                case "type": return Type(target, value);
                case "toggle": return target.Kind == "switch" ? Toggle(target.Element) : $"element {n} is not a switch";
                case "pick":
                    if (!(target.Element is Picker p) || !int.TryParse(value, out var i) || i < -1 || i >= p.Items.Count) return $"cannot pick {value} in element {n}";
                    // Index -1 clears the selection, which a user on a real phone cannot do from
                    // the picker's list.
                    p.SetValueFromRenderer(Picker.SelectedIndexProperty, i);
                    return null;
                case "date":
                    if (target.Element is DatePicker dp && DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d))
                        dp.SetValueFromRenderer(DatePicker.DateProperty, d);
                    else if (target.Element is TimePicker tp && TimeSpan.TryParseExact(value, @"h\:mm", CultureInfo.InvariantCulture, out var ts))
                        tp.SetValueFromRenderer(TimePicker.TimeProperty, ts);
                    else return $"cannot set element {n} to {value}";
                    return null;
                default: return "unknown command: " + verb;
            }
        }

        static string Tap(Target target)
        {
            switch (target.Kind)
            {
                case "button":
                    var b = (IButtonController)target.Element;
                    b.SendPressed();
                    b.SendReleased();
                    b.SendClicked();
                    return null;
                case "tap":
                    // Each TapGestureRecognizer on the view fires once per tap command, whatever
                    // its NumberOfTapsRequired; on a real phone, a recognizer that asks for two
                    // taps needs a double tap.
                    foreach (var g in ((View)target.Element).GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped((View)target.Element);
                    return null;
                case "link":
                    foreach (var g in ((Span)target.Element).GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped((View)target.Owner);
                    return null;
                case "toolbar":
                    var ti = (ToolbarItem)target.Element;
                    if (!ti.IsEnabled) return "toolbar item is disabled";
                    ((IMenuItemController)ti).Activate();
                    return null;
                case "switch": return Toggle(target.Element);
                case "radio":
                    ((RadioButton)target.Element).SetValueFromRenderer(RadioButton.IsCheckedProperty, true);
                    return null;
                case "entry":
                case "picker":
                case "date":
                case "time":
                    ((VisualElement)target.Element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                    return null;
                case "item": return TapItem(target);
            }
            return "cannot tap that";
        }

        static string TapItem(Target t)
        {
            switch (t.Owner)
            {
                case ListView lv:
                    if (t.Group >= 0) lv.NotifyRowTapped(t.Group, t.Index, (Cell)t.Element);
                    else lv.NotifyRowTapped(t.Index, (Cell)t.Element);
                    return null;
                case TableView tv:
                    ((ITableViewController)tv).Model.RowSelected(t.Element);
                    return null;
                case FormsCarouselView cv:
                    cv.SetValueFromRenderer(FormsCarouselView.PositionProperty, t.Index);
                    cv.SetValueFromRenderer(FormsCarouselView.CurrentItemProperty, t.Item);
                    return null;
                case SelectableItemsView sv:
                    if (sv.SelectionMode == SelectionMode.Multiple)
                    {
                        if (!sv.SelectedItems.Remove(t.Item)) sv.SelectedItems.Add(t.Item);
                    }
                    else sv.SelectedItem = t.Item;
                    return null;
                default:
                    var type = t.Owner.GetType();
                    if (type.GetProperty("SelectedIndex") is PropertyInfo si && si.CanWrite) si.SetValue(t.Owner, t.Index);
                    else if (type.GetProperty("SelectedItem") is PropertyInfo sel && sel.CanWrite) sel.SetValue(t.Owner, t.Item);
                    else return "this list does not select";
                    return null;
            }
        }

        static string Toggle(object element)
        {
            switch (element)
            {
                case Switch s: s.SetValueFromRenderer(Switch.IsToggledProperty, !s.IsToggled); return null;
                case CheckBox c: c.SetValueFromRenderer(CheckBox.IsCheckedProperty, !c.IsChecked); return null;
                case SwitchCell sc: sc.On = !sc.On; return null;
            }
            return "cannot toggle that";
        }

        static string Type(Target target, string text)
        {
            var element = (Element)target.Element;
            var type = element.GetType();
            if (target.Kind != "entry") return "cannot type into that";
            var property = type.GetField("TextProperty", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;
            if (element is InputView input && input.MaxLength >= 0 && text.Length > input.MaxLength) text = text.Substring(0, input.MaxLength);
            var visual = element as VisualElement;
            visual?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            if (property != null) element.SetValueFromRenderer(property, text);
            else type.GetProperty("Text").SetValue(element, text);
            visual?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            if (element is SearchBar sb) ((ISearchBarController)sb).OnSearchButtonPressed();
            return null;
        }

        static string Answer(List<object> dialogs, string answer)
        {
            var d = dialogs.Last();
            bool Is(string label) => label != null && string.Equals(label.Trim(), answer, StringComparison.OrdinalIgnoreCase);
            switch (d)
            {
                case AlertArguments a:
                    if (Is(a.Accept)) a.SetResult(true);
                    else if (Is(a.Cancel)) a.SetResult(false);
                    else return "answer one of: " + string.Join(" | ", new[] { a.Accept, a.Cancel }.Where(s => s != null));
                    break;
                case ActionSheetArguments s:
                    var choice = (s.Buttons ?? new string[0]).Concat(new[] { s.Destruction, s.Cancel }).FirstOrDefault(Is);
                    if (choice == null) return "answer one of the choices";
                    s.SetResult(choice);
                    break;
                case PromptArguments p:
                    p.SetResult(Is(p.Cancel) ? null : answer);
                    break;
            }
            dialogs.Remove(d);
            return null;
        }

        static void Dismiss(List<object> dialogs)
        {
            var d = dialogs.Last();
            dialogs.Remove(d);
            switch (d)
            {
                case AlertArguments a: a.SetResult(false); break;
                case ActionSheetArguments s: s.SetResult(s.Cancel); break;
                case PromptArguments p: p.SetResult(null); break;
            }
        }

        /// <summary>While the app runs, what it prints on the console is kept for the screen and the log.</summary>
        IDisposable Capture()
        {
            var previous = Console.Out;
            Console.SetOut(TextWriter.Synchronized(new CaptureWriter(captured)));
            return new Restore(() => Console.SetOut(previous));
        }

        sealed class Restore : IDisposable
        {
            readonly Action action;
            public Restore(Action action) { this.action = action; }
            public void Dispose() => action();
        }

        sealed class CaptureWriter : TextWriter
        {
            readonly StringBuilder sb;
            public CaptureWriter(StringBuilder sb) { this.sb = sb; }
            public override Encoding Encoding => Encoding.UTF8;
            public override void Write(char value) { lock (sb) sb.Append(value); }
            public override void Write(string value) { lock (sb) sb.Append(value); }
        }
    }

    /// <summary>Counts HTTP requests in flight (the app is not idle while one is).</summary>
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static HttpWatch instance;
        static int inFlight;
        public static int InFlight => Volatile.Read(ref inFlight);

        public static void Install()
        {
            if (instance != null) return;
            instance = new HttpWatch();
            DiagnosticListener.AllListeners.Subscribe(instance);
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this, (Predicate<string>)(_ => true));
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref inFlight);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref inFlight);
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
