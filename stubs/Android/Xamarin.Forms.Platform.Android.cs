// Stand-in for Xamarin.Forms.Platform.Android (the Android platform of Xamarin.Forms 5): Forms.Init,
// FormsAppCompatActivity, ExportRendererAttribute, ShellRenderer and its bottom-bar appearance tracker,
// ViewRenderer, ColorExtensions; and Google.Android.Material's BottomNavigationView. Without renderers it keeps what the real platform does for the app:
// platform services on the main loop, Application.Properties in the device data folder, modal
// navigation, page appearing/disappearing, alerts/action sheets/prompts, and the Shell bottom bar.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Google.Android.Material.BottomNavigation;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Shell), typeof(ShellRenderer))]

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static Context Context { get; private set; }

        public static void SetFlags(params string[] flags) => Device.SetFlags(flags);

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices(Looper.MainLooper);
            Device.Info = new AndroidDeviceInfo();
            // The idiom is always Phone here, whatever the screen; the real Forms.Init chooses
            // Tablet on wide screens.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            DependencyService.Register<IDeserializer, Deserializer>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    static class DeviceData
    {
        /// <summary>The phone's data folder: DEVICE_DATA, else a folder under the temp dir.</summary>
        public static string Folder
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("DEVICE_DATA");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "device-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    sealed class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly Looper looper;
        readonly HashSet<Timer> timers = new HashSet<Timer>();

        public AndroidPlatformServices(Looper looper) { this.looper = looper; }

        public bool IsInvokeRequired => !looper.IsCurrentThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme =>
            (ActivityThread.ApplicationContext.Resources.Configuration.UiMode & global::Android.Content.Res.UiMode.NightMask) == global::Android.Content.Res.UiMode.NightYes
                ? OSAppTheme.Dark : OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => looper.Post(action);

        public Ticker CreateTicker() => new NoTicker();

        /// <summary>The assemblies of this app process: its own load context's, plus the shared framework's
        /// (the phone may run several app processes one after another in one .NET process).</summary>
        public Assembly[] GetAssemblies()
        {
            var all = AppDomain.CurrentDomain.GetAssemblies();
            var loadContext = Type.GetType("System.Runtime.Loader.AssemblyLoadContext");
            var getContext = loadContext?.GetMethod("GetLoadContext");
            if (getContext == null) return all;
            object Context(Assembly a) => getContext.Invoke(null, new object[] { a });
            var mine = Context(GetType().Assembly);
            var shared = loadContext.GetProperty("Default").GetValue(null);
            var own = all.Where(a => Context(a) == mine).ToList();
            var names = new HashSet<string>(own.Select(a => a.GetName().Name));
            return own.Concat(all.Where(a => !names.Contains(a.GetName().Name) && Context(a) == shared)).ToArray();
        }

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return useOldSizes ? 9 : 10;
                case NamedSize.Small: return useOldSizes ? 12 : 14;
                case NamedSize.Medium: return useOldSizes ? 14 : 17;
                case NamedSize.Large: return useOldSizes ? 18 : 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default in this stub, unlike the real Android services, which
        /// return the colours of the platform's named system colours.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorageFile();

        /// <summary>Another app (browser, dialer, mail) opens the address.</summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("opened: " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => looper.Post(() =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else lock (timers) { timers.Remove(timer); timer.Dispose(); }
            }), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            lock (timers) timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => ActivityThread.Current?.Finish();

        /// <summary>
        /// No native view is measured: the request is the constraints capped at 100 by 40, whereas
        /// the real platform measures the element's Android renderer.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 40)));
    }

    /// <summary>The app's private files (e.g. the image cache), in the "files" folder of the device data.</summary>
    sealed class IsolatedStorageFile : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(DeviceData.Folder, "files", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>No display refresh: Xamarin.Forms then ends every animation at once.</summary>
    sealed class NoTicker : Ticker
    {
        public override bool SystemEnabled => false;
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }

    sealed class AndroidDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Screen size and scale are fixed here (1080 by 1920 pixels, scale 3, so 360 by 640
        /// units); the real device info reads the display's metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    sealed class ResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// The font sizes are fixed numbers, where the real provider takes them from the Android
        /// theme's text appearances.
        /// </summary>
        public IResourceDictionary GetSystemResources()
        {
            var d = new ResourceDictionary();
            void Add(string key, double size) => d[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
            Add(Device.Styles.TitleStyleKey, 24);
            Add(Device.Styles.SubtitleStyleKey, 16);
            Add(Device.Styles.BodyStyleKey, 14);
            Add(Device.Styles.CaptionStyleKey, 12);
            Add(Device.Styles.ListItemTextStyleKey, 16);
            Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return d;
        }
    }

    /// <summary>Application.Properties, kept in PropertyStore.forms of the device data folder.</summary>
    sealed class Deserializer : IDeserializer
    {
        static string FilePath => Path.Combine(DeviceData.Folder, "PropertyStore.forms");
        static DataContractSerializer Serializer => new DataContractSerializer(typeof(Dictionary<string, object>));

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> result = null;
            if (File.Exists(FilePath))
            {
                try
                {
                    using (var stream = File.OpenRead(FilePath))
                        result = (IDictionary<string, object>)Serializer.ReadObject(stream);
                }
                catch (Exception e) { global::Android.Util.Log.Info("Forms", "could not read properties: " + e.Message); }
            }
            return Task.FromResult(result);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var temp = FilePath + ".tmp";
            using (var stream = File.Create(temp))
                Serializer.WriteObject(stream, new Dictionary<string, object>(properties));
            File.Copy(temp, FilePath, true);
            File.Delete(temp);
            return Task.CompletedTask;
        }
    }

    public class FormsAppCompatActivity : Activity
    {
        Application application;
        bool started;

        public Platform Platform { get; private set; }

        protected internal override void OnCreate(Bundle savedInstanceState) => base.OnCreate(savedInstanceState);

        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.Current = application;
            Platform = new Platform(this);
            application.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) Platform.SetPage(application.MainPage); };
            if (application.MainPage != null) Platform.SetPage(application.MainPage);
        }

        protected internal override void OnStart()
        {
            base.OnStart();
            if (application != null && !started)
            {
                started = true;
                application.SendStart();
            }
        }

        // Leaving the app puts it to sleep, which saves Application.Properties.
        protected internal override void OnStop()
        {
            base.OnStop();
            application?.SendSleep();
        }

        protected internal override void OnDestroy()
        {
            Platform?.Dispose();
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            if (Platform != null && Platform.SendBackButtonPressed()) return;
            base.OnBackPressed();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) =>
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }

    /// <summary>
    /// What the Android platform does for the pages without drawing them: holds the root page and
    /// the modal stack, sends Appearing/Disappearing as pages come and go, marks pages platform-enabled,
    /// collects alerts, action sheets and prompts for the screen, and runs the Shell renderer.
    /// </summary>
    public sealed class Platform : INavigation, IDisposable
    {
        readonly Context context;
        readonly List<Page> modals = new List<Page>();
        List<Page> shown = new List<Page>();
        readonly HashSet<Page> scrollers = new HashSet<Page>();
        bool refreshing, again, disposed;

        public static Platform Current { get; private set; }
        public Page Page { get; private set; }
        public ShellRenderer ShellRenderer { get; private set; }
        /// <summary>Open dialogs: AlertArguments, ActionSheetArguments or PromptArguments, newest last.</summary>
        public List<object> Dialogs { get; } = new List<object>();
        /// <summary>The pages on screen, from the root (top modal, else the main page) to the page shown.</summary>
        public IReadOnlyList<Page> Shown => shown;
        /// <summary>Raised when another page comes on screen.</summary>
        public static event Action<Page> PageShown;

        internal Platform(Context context)
        {
            this.context = context;
            Current = this;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => Dialogs.Add(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => Dialogs.Add(a));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (p, a) => Dialogs.Add(a));
            Looper.MainLooper.AddIdleHandler(() => { if (!disposed) Refresh(); return !disposed; });
        }

        internal void SetPage(Page page)
        {
            if (Page == page) return;
            modals.Clear();
            Page = page;
            Application.Current.NavigationProxy.Inner = this;
            ShellRenderer = null;
            if (page is Shell shell && Registrar.Registered.GetHandlerTypeForObject(shell) is Type type && typeof(ShellRenderer).IsAssignableFrom(type))
            {
                ShellRenderer = (ShellRenderer)Activator.CreateInstance(type, context);
                ShellRenderer.SetElement(shell);
            }
            Refresh();
        }

        /// <summary>Brings Appearing/Disappearing and IsPlatformEnabled up to date with what is on screen.</summary>
        public void Refresh()
        {
            if (refreshing) { again = true; return; }
            refreshing = true;
            try
            {
                do
                {
                    again = false;
                    // the shell shows its current content: the page is made when first shown
                    if (Page is Shell shell && shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
                        content.GetOrCreateContent();
                    var chain = new List<Page>();
                    for (var p = modals.LastOrDefault() ?? Page; p != null && !chain.Contains(p);
                         p = p is FlyoutPage f ? f.Detail : (p as IPageContainer<Page>)?.CurrentPage)
                        chain.Add(p);
                    foreach (var p in chain.Concat(modals)) { p.IsPlatformEnabled = true; if (scrollers.Add(p)) Scrolls(p); }
                    var gone = Enumerable.Reverse(shown).Where(p => !chain.Contains(p)).ToList();
                    bool changed = gone.Count > 0 || chain.Except(shown).Any();
                    shown = chain;
                    foreach (var p in gone) p.SendDisappearing();
                    if (changed) PageShown?.Invoke(chain.LastOrDefault());
                    foreach (var p in chain)
                    {
                        if (again) break;
                        p.SendAppearing();
                    }
                } while (again);
            }
            finally { refreshing = false; }
        }

        /// <summary>As the scroll view renderer does: a scroll request moves the view at once and ends.</summary>
        static void Scrolls(Page page)
        {
            page.DescendantAdded += (s, e) => Scrolls(e.Element as ScrollView);
            var all = new List<Element> { page };
            for (int i = 0; i < all.Count; i++) all.AddRange(((IElementController)all[i]).LogicalChildren);
            foreach (var view in all.OfType<ScrollView>()) Scrolls(view);
        }

        static void Scrolls(ScrollView view)
        {
            if (view == null) return;
            view.ScrollToRequested += (s, e) =>
            {
                var point = e.Mode == ScrollToMode.Element
                    ? view.GetScrollPositionForElement((VisualElement)e.Element, e.Position)
                    : new Point(e.ScrollX, e.ScrollY);
                view.SetScrolledPosition(point.X, point.Y);
                view.SendScrollFinished();
            };
        }

        public bool SendBackButtonPressed() => (modals.LastOrDefault() ?? Page)?.SendBackButtonPressed() ?? false;

        /// <summary>The bottom bar of the shell's current item, as the Shell renderer sets it up (null: none shown).</summary>
        public BottomNavigationView BottomNavigationView() => ShellRenderer?.BottomNavView();

        public void Dispose()
        {
            disposed = true;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
        }

        public IReadOnlyList<Page> ModalStack => modals.ToList();
        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);
        /// <summary>
        /// The animated flag is ignored and the task is already complete on return; the real
        /// platform animates the modal before completing.
        /// </summary>
        public Task PushModalAsync(Page modal, bool animated)
        {
            modals.Add(modal);
            Refresh();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated)
        {
            var modal = modals.LastOrDefault();
            if (modal != null) modals.RemoveAt(modals.Count - 1);
            Refresh();
            return Task.FromResult(modal);
        }

        static Exception Global(string what) => new InvalidOperationException(what + " is not supported globally on Android, please use a NavigationPage.");
        public Task PushAsync(Page page) => throw Global("PushAsync");
        public Task PushAsync(Page page, bool animated) => throw Global("PushAsync");
        public Task<Page> PopAsync() => throw Global("PopAsync");
        public Task<Page> PopAsync(bool animated) => throw Global("PopAsync");
        public Task PopToRootAsync() => throw Global("PopToRootAsync");
        public Task PopToRootAsync(bool animated) => throw Global("PopToRootAsync");
        public void InsertPageBefore(Page page, Page before) => throw Global("InsertPageBefore");
        public void RemovePage(Page page) => throw Global("RemovePage");
    }

    public interface IShellContext
    {
        Context AndroidContext { get; }
        Shell Shell { get; }
        IShellBottomNavViewAppearanceTracker CreateBottomNavViewAppearanceTracker(ShellItem shellItem);
    }

    public interface IShellBottomNavViewAppearanceTracker : IDisposable
    {
        void ResetAppearance(BottomNavigationView bottomView);
        void SetAppearance(BottomNavigationView bottomView, IShellAppearanceElement appearance);
    }

    public class ShellRenderer : IShellContext
    {
        readonly Dictionary<ShellItem, ShellItemRenderer> itemRenderers = new Dictionary<ShellItem, ShellItemRenderer>();

        public ShellRenderer(Context context) { AndroidContext = context; }

        public Context AndroidContext { get; }
        public Shell Shell { get; private set; }

        internal void SetElement(Shell shell) => Shell = shell;

        protected virtual IShellBottomNavViewAppearanceTracker CreateBottomNavViewAppearanceTracker(ShellItem shellItem) =>
            new ShellBottomNavViewAppearanceTracker(this, shellItem);

        IShellBottomNavViewAppearanceTracker IShellContext.CreateBottomNavViewAppearanceTracker(ShellItem shellItem) =>
            CreateBottomNavViewAppearanceTracker(shellItem);

        internal BottomNavigationView BottomNavView()
        {
            var item = Shell?.CurrentItem;
            if (item == null || !((IShellItemController)item).ShowTabs) return null;
            if (!itemRenderers.TryGetValue(item, out var renderer))
                itemRenderers[item] = renderer = new ShellItemRenderer(this, item);
            return renderer.SetupBottomView();
        }

        /// <summary>One per shell item: its tracker, fed by the shell's appearance for that item.</summary>
        sealed class ShellItemRenderer : IAppearanceObserver
        {
            readonly IShellContext shellContext;
            readonly ShellItem shellItem;
            readonly IShellBottomNavViewAppearanceTracker tracker;
            ShellAppearance appearance;
            BottomNavigationView bottomView;

            public ShellItemRenderer(IShellContext shellContext, ShellItem shellItem)
            {
                this.shellContext = shellContext;
                this.shellItem = shellItem;
                tracker = shellContext.CreateBottomNavViewAppearanceTracker(shellItem);
                ((IShellController)shellContext.Shell).AddAppearanceObserver(this, shellItem);
            }

            public void OnAppearanceChanged(ShellAppearance appearance)
            {
                this.appearance = appearance;
                Apply();
            }

            void Apply()
            {
                if (bottomView == null) return;
                if (appearance == null) tracker.ResetAppearance(bottomView);
                else tracker.SetAppearance(bottomView, appearance);
            }

            /// <summary>The bar is made once, its appearance applied then and on each appearance change
            /// the shell reports (as on Android); later calls only move the check to the current tab.</summary>
            public BottomNavigationView SetupBottomView()
            {
                var sections = ((IShellItemController)shellItem).GetItems().ToList();
                if (bottomView == null)
                {
                    bottomView = new BottomNavigationView(shellContext.AndroidContext);
                    foreach (var section in sections) bottomView.Menu.Add(section.Title);
                    Apply();
                }
                for (int i = 0; i < sections.Count && i < bottomView.Menu.Size(); i++)
                    bottomView.Menu.GetItem(i).SetChecked(sections[i] == shellItem.CurrentItem);
                return bottomView;
            }
        }
    }

    public class ShellBottomNavViewAppearanceTracker : IShellBottomNavViewAppearanceTracker
    {
        global::Android.Content.Res.ColorStateList _defaultList;

        public ShellBottomNavViewAppearanceTracker(IShellContext shellContext, ShellItem shellItem) { }

        public virtual void ResetAppearance(BottomNavigationView bottomView)
        {
            if (_defaultList != null)
            {
                bottomView.ItemTextColor = _defaultList;
                bottomView.ItemIconTintList = _defaultList;
            }
            SetBackgroundColor(bottomView, Color.White);
        }

        public virtual void SetAppearance(BottomNavigationView bottomView, IShellAppearanceElement appearance)
        {
            if (_defaultList == null) _defaultList = bottomView.ItemTextColor;
            int Pick(Color c, int fallback) => c.IsDefault ? fallback : c.ToAndroid().ToArgb();
            var list = new global::Android.Content.Res.ColorStateList(
                new[] { new[] { -global::Android.Resource.Attribute.StateEnabled }, new[] { global::Android.Resource.Attribute.StateChecked }, new int[0] },
                new[] { Pick(appearance.EffectiveTabBarDisabledColor, AColor.Gray), Pick(appearance.EffectiveTabBarTitleColor, AColor.Black), Pick(appearance.EffectiveTabBarUnselectedColor, AColor.Gray) });
            bottomView.ItemTextColor = list;
            bottomView.ItemIconTintList = list;
            SetBackgroundColor(bottomView, appearance.EffectiveTabBarBackgroundColor);
        }

        protected virtual void SetBackgroundColor(BottomNavigationView bottomView, Color color) =>
            bottomView.SetBackgroundColor((color.IsDefault ? Color.White : color).ToAndroid());

        public void Dispose() { }
    }

    /// <summary>
    /// This ViewRenderer is a plain Android view with no element, unlike the real class, which is
    /// generic over the Forms element and its native view.
    /// </summary>
    public class ViewRenderer : global::Android.Views.View
    {
        public ViewRenderer(Context context) : base(context) { }
    }

    public static class ColorExtensions
    {
        static byte Channel(double c) => (byte)Math.Max(0, Math.Min(255, 255 * c));

        public static AColor ToAndroid(this Color self) => new AColor(Channel(self.R), Channel(self.G), Channel(self.B), Channel(self.A));
    }
}

namespace Google.Android.Material.BottomNavigation
{
    // Stand-in for Google.Android.Material's BottomNavigationView: its menu and colours.
    public class BottomNavigationView : global::Android.Views.View
    {
        public BottomNavigationView(Context context) : base(context) { }
        public global::Android.Views.IMenu Menu { get; } = global::Android.Views.MenuFactory.Create();
        public global::Android.Content.Res.ColorStateList ItemTextColor { get; set; }
        public global::Android.Content.Res.ColorStateList ItemIconTintList { get; set; }
    }
}
