// Stand-in for Mono.Android (the Android SDK binding): the members 003 and 004 call, plus the parts of
// the system the phone (stubs/Device) drives: the main thread's queue (Looper), the activity back stack
// (ActivityThread) and the device configuration read from the environment (DEVICE_NIGHT_MODE).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android
{
    public sealed class Resource
    {
        public sealed class Attribute
        {
            public const int StateEnabled = 16842910;
            public const int StateChecked = 16842912;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : System.Attribute { }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Writes "[tag] msg" to standard error and returns 0, whereas Android's Log.i writes to
        /// logcat and returns the number of bytes written.
        /// </summary>
        public static int Info(string tag, string msg)
        {
            Console.Error.WriteLine("[" + tag + "] " + msg);
            return 0;
        }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { Froyo = 8, R = 30, S = 31, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always reports API 33, whereas on Android it is the running device's level, so
            /// version checks here always take the Tiramisu-and-later branch.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public static class Process
    {
        public static int MyPid() => System.Diagnostics.Process.GetCurrentProcess().Id;

        /// <summary>Ends the app: the main loop stops and the current work item is unwound.</summary>
        public static void KillProcess(int pid)
        {
            // Another pid is ignored. For its own pid, instead of ending the process at once as
            // Android does, it stops the main loop and throws, so the caller's remaining code is
            // skipped, and Run discards that exception without reporting it.
            if (pid != MyPid()) return;
            Looper.MainLooper?.Quit("process killed");
            throw new ProcessEndedException();
        }
    }

    sealed class ProcessEndedException : Exception
    {
        public ProcessEndedException() : base("process ended") { }
    }

    public class Bundle
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle source) { if (source != null) PutAll(source); }
        public bool IsEmpty => Values.Count == 0;
        public void PutAll(Bundle other) { foreach (var kv in other.Values) Values[kv.Key] = kv.Value; }
    }

    /// <summary>
    /// The main thread's message queue. The phone pumps it on its main thread; its
    /// SynchronizationContext is what Device.BeginInvokeOnMainThread posts to, as on Android.
    /// </summary>
    public sealed class Looper
    {
        public static Looper MainLooper { get; private set; }

        /// <summary>A new process: a new main queue.</summary>
        public static Looper Prepare() => MainLooper = new Looper();

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly List<Func<bool>> idleHandlers = new List<Func<bool>>();
        int operations;

        Looper() { SynchronizationContext = new LooperSynchronizationContext(this); }

        public SynchronizationContext SynchronizationContext { get; }
        public int ThreadId { get; private set; } = -1;
        public bool IsCurrentThread => Thread.CurrentThread.ManagedThreadId == ThreadId;
        /// <summary>async void methods started on the main thread and not yet finished.</summary>
        public int PendingOperations => Volatile.Read(ref operations);
        public DateTime LastActivity { get; private set; } = DateTime.UtcNow;
        /// <summary>Set once the app's process has ended (killed, quit, last activity finished).</summary>
        public string QuitReason { get; private set; }
        public event Action<Exception> UnhandledException;

        public void Post(Action action) { if (QuitReason == null) queue.Add(action); }

        /// <summary>MessageQueue.IdleHandler: runs whenever the queue runs empty; return false to remove.</summary>
        public void AddIdleHandler(Func<bool> handler) => idleHandlers.Add(handler);

        public void Quit(string reason) { if (QuitReason == null) QuitReason = reason; }

        /// <summary>Runs at most one queued item, waiting up to timeoutMs for one. Call on the main thread.</summary>
        public bool PumpOnce(int timeoutMs)
        {
            ThreadId = Thread.CurrentThread.ManagedThreadId;
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(SynchronizationContext);
            try
            {
                if (!queue.TryTake(out var action))
                {
                    foreach (var h in idleHandlers.ToList())
                        if (QuitReason == null && !Run(h)) idleHandlers.Remove(h);
                    if (!queue.TryTake(out action, timeoutMs)) return false;
                }
                if (QuitReason == null) Run(() => { action(); return true; });
                LastActivity = DateTime.UtcNow;
                return true;
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        bool Run(Func<bool> f)
        {
            // An exception from a work item or idle handler is reported through
            // UnhandledException, and the loop carries on; on Android, an uncaught exception on
            // the main thread ends the process. A failing idle handler is also kept rather than
            // removed.
            try { return f(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                if (!(e is ProcessEndedException) && QuitReason == null) UnhandledException?.Invoke(e);
                return true;
            }
        }

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper looper;
            public LooperSynchronizationContext(Looper looper) { this.looper = looper; }
            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    looper.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
            public override void OperationStarted() => Interlocked.Increment(ref looper.operations);
            public override void OperationCompleted() => Interlocked.Decrement(ref looper.operations);
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        public Resources Resources { get; } = new Resources();
        public Context ApplicationContext => App.ActivityThread.ApplicationContext;
    }

    public class Intent
    {
        Bundle extras;
        public Intent() { }
        public Intent(Context packageContext, Type type) { Component = type; }
        /// <summary>The activity class the intent names.</summary>
        public Type Component { get; }
        public Bundle Extras => extras == null || extras.IsEmpty ? null : new Bundle(extras);
        public Intent PutExtras(Bundle extras)
        {
            (this.extras ?? (this.extras = new Bundle())).PutAll(extras);
            return this;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048 }
}

namespace Android.Content.Res
{
    [Flags]
    public enum UiMode { NightUndefined = 0, TypeNormal = 1, TypeMask = 15, NightNo = 16, NightYes = 32, NightMask = 48 }

    public class Resources
    {
        public Configuration Configuration { get; } = new Configuration();
    }

    public class Configuration
    {
        /// <summary>The device's night mode comes from DEVICE_NIGHT_MODE=yes|no (default no).</summary>
        public UiMode UiMode => UiMode.TypeNormal |
            (string.Equals(System.Environment.GetEnvironmentVariable("DEVICE_NIGHT_MODE"), "yes", StringComparison.OrdinalIgnoreCase) ? UiMode.NightYes : UiMode.NightNo);
    }

    public class ColorStateList
    {
        readonly int[][] states;
        readonly int[] colors;

        public ColorStateList(int[][] states, int[] colors)
        {
            this.states = states;
            this.colors = colors;
        }

        public int DefaultColor => GetColorForState(new int[0], colors.Length > 0 ? colors[colors.Length - 1] : 0);

        /// <summary>First spec that matches wins: positive ids must be in the set, negative ones must not.</summary>
        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            for (int i = 0; i < states.Length; i++)
                if (states[i].All(s => s >= 0 ? stateSet.Contains(s) : !stateSet.Contains(-s)))
                    return colors[i];
            return defaultColor;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(byte r, byte g, byte b, byte a) { argb = (a << 24) | (r << 16) | (g << 8) | b; }
        public int ToArgb() => argb;
        public static implicit operator int(Color c) => c.argb;
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color Gray => new Color(unchecked((int)0xFF888888));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public override string ToString() => "#" + argb.ToString("X8");
    }

    public static class PorterDuff
    {
        public enum Mode { Clear, Src, Dst, SrcOver, DstOver, SrcIn, DstIn, SrcOut, DstOut, SrcAtop, DstAtop, Xor, Multiply, Screen }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        public Android.Content.Res.ColorStateList TintList { get; private set; }
        public int? Tint { get; private set; }
        public PorterDuff.Mode? TintMode { get; private set; }
        public Color? ColorFilter { get; private set; }

        public void SetTintList(Android.Content.Res.ColorStateList tint) { TintList = tint; Tint = null; }
        /// <summary>
        /// Leaves TintList in place, whereas Android's setTint replaces the tint list with a
        /// one-colour list, so here both values can be set at once.
        /// </summary>
        public void SetTint(int tintColor) { Tint = tintColor; }
        public void SetTintMode(PorterDuff.Mode tintMode) { TintMode = tintMode; }
        /// <summary>
        /// Keeps only the colour and ignores the mode argument, whereas Android applies the colour
        /// with that blend mode.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { ColorFilter = color; }
        public void ClearColorFilter() { ColorFilter = null; }
    }
}

namespace Android.Views
{
    public class MotionEvent { }

    public interface IViewParent
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class View : IViewParent
    {
        public View(Context context) { Context = context; }
        public Context Context { get; }
        public IViewParent Parent { get; set; }
        public Graphics.Color? BackgroundColor { get; private set; }
        public bool DisallowInterceptTouchEvent { get; private set; }
        public void SetBackgroundColor(Graphics.Color color) => BackgroundColor = color;
        /// <summary>
        /// Always reports the event as handled and passes it nowhere, unlike Android, which
        /// dispatches it to the view's listeners and children.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e) => true;
        /// <summary>
        /// Only records the flag on this view; Android also passes the request up the parent chain,
        /// so Parent here never receives it.
        /// </summary>
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) => DisallowInterceptTouchEvent = disallowIntercept;
    }

    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem Add(string title);
    }

    public interface IMenuItem
    {
        Graphics.Drawables.Drawable Icon { get; set; }
        string Title { get; }
        bool IsChecked { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetChecked(bool isChecked);
    }

    sealed class Menu : IMenu
    {
        readonly List<IMenuItem> items = new List<IMenuItem>();
        public int Size() => items.Count;
        public IMenuItem GetItem(int index) => items[index];
        public IMenuItem Add(string title) { var i = new MenuItem { Title = title }; items.Add(i); return i; }
    }

    sealed class MenuItem : IMenuItem
    {
        public Graphics.Drawables.Drawable Icon { get; set; } = new Graphics.Drawables.Drawable();
        public string Title { get; set; }
        public bool IsChecked { get; set; }
        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public IMenuItem SetChecked(bool isChecked) { IsChecked = isChecked; return this; }
    }

    public static class MenuFactory
    {
        public static IMenu Create() => new Menu();
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : System.Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; internal set; }
        public bool IsFinishing { get; private set; }
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnStart() { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnStop() { }
        protected internal virtual void OnDestroy() { }

        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        /// <summary>As on Android the new activity starts later, from the main loop.</summary>
        public void StartActivity(Intent intent) => ActivityThread.Start(intent);

        public void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            ActivityThread.Finished(this);
        }
    }

    /// <summary>The system side of activities: starts them from intents and keeps the back stack.</summary>
    public static class ActivityThread
    {
        static readonly List<Activity> stack = new List<Activity>();
        static int pendingStarts;

        public static Context ApplicationContext { get; private set; } = new Context();
        public static IReadOnlyList<Activity> Activities => stack;
        public static Activity Current => stack.LastOrDefault();
        public static event Action<Activity> ActivityStarted;

        /// <summary>A new process: empty back stack, fresh application context.</summary>
        public static void Reset()
        {
            stack.Clear();
            pendingStarts = 0;
            ActivityStarted = null;
            ApplicationContext = new Context();
        }

        public static Type FindLauncher(Assembly app) => app.GetTypes().FirstOrDefault(t =>
            typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        public static void Start(Intent intent)
        {
            pendingStarts++;
            Looper.MainLooper.Post(() =>
            {
                pendingStarts--;
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                var previous = Current;
                stack.Add(activity);
                ActivityStarted?.Invoke(activity);
                if (previous != null && previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    previous.Finish();
                // savedInstanceState is always null here, since this stub never saves or restores
                // activity state as Android does after recreating a process.
                activity.OnCreate(null);
                activity.OnStart();
                activity.OnResume();
            });
        }

        /// <summary>The back key goes to the activity on top.</summary>
        public static void BackPressed() => Current?.OnBackPressed();

        /// <summary>The user leaves the app (home key, or the phone switched off): the activity on top stops.</summary>
        public static void HomePressed() => Current?.OnStop();

        internal static void Finished(Activity activity)
        {
            stack.Remove(activity);
            activity.OnStop();
            activity.OnDestroy();
            // Stops the main loop once the back stack is empty and no start is queued, which ends
            // the stub's process; on Android, the process can stay alive after its last activity
            // finishes.
            if (stack.Count == 0 && pendingStarts == 0)
                Looper.MainLooper.Quit("no activity left");
        }
    }
}
