// Stand-in for Octane.Xamarin.Forms.VideoPlayer (not served here): the player holds its source and
// state; as the stand-in phone shows no video, it shows the playing address as a line of text.
using System;

namespace Octane.Xamarin.Forms.VideoPlayer.Constants
{
    public enum FillMode { ResizeAspect, ResizeAspectFill, Resize }

    public enum PlayerState { Idle, Playing, Paused }
}

namespace Octane.Xamarin.Forms.VideoPlayer.Events
{
    public class VideoPlayerStateChangedEventArgs : EventArgs
    {
        internal VideoPlayerStateChangedEventArgs(Constants.PlayerState currentState) { CurrentState = currentState; }

        public Constants.PlayerState CurrentState { get; }
    }
}

namespace Octane.Xamarin.Forms.VideoPlayer.Android
{
    public static class FormsVideoPlayer
    {
        public static void Init() { }
    }
}

namespace Octane.Xamarin.Forms.VideoPlayer
{
    using Constants;
    using Events;

    [global::Xamarin.Forms.TypeConverter(typeof(VideoSourceConverter))]
    public abstract class VideoSource
    {
        public static VideoSource FromUri(string uri) => new UriVideoSource { Uri = uri };

        public static VideoSource FromFile(string file) => new FileVideoSource { File = file };

        public static implicit operator VideoSource(string source)
            => System.Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme != "file" ? FromUri(source) : FromFile(source);
    }

    public class UriVideoSource : VideoSource
    {
        public string Uri { get; set; }
        public override string ToString() => Uri;
    }

    public class FileVideoSource : VideoSource
    {
        public string File { get; set; }
        public override string ToString() => File;
    }

    public class VideoSourceConverter : global::Xamarin.Forms.TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => value == null ? null : (VideoSource)value;
    }

    public class VideoPlayer : global::Xamarin.Forms.ContentView
    {
        public static readonly global::Xamarin.Forms.BindableProperty SourceProperty =
            global::Xamarin.Forms.BindableProperty.Create(nameof(Source), typeof(VideoSource), typeof(VideoPlayer), null,
                propertyChanged: (b, o, n) => ((VideoPlayer)b).OnSourceChanged());

        readonly global::Xamarin.Forms.Label screen = new global::Xamarin.Forms.Label();

        public VideoPlayer()
        {
            Content = screen;
        }

        public event EventHandler<VideoPlayerStateChangedEventArgs> PlayerStateChanged;

        public VideoSource Source
        {
            get => (VideoSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        /// <summary>
        /// DisplayControls and FillMode are only stored here and affect nothing.
        /// </summary>
        public bool DisplayControls { get; set; } = true;

        public bool AutoPlay { get; set; }

        public FillMode FillMode { get; set; }

        public PlayerState State { get; private set; }

        /// <summary>
        /// State changes only when Source is set: it becomes Playing if AutoPlay is already true,
        /// and Idle otherwise. It never becomes Paused, and setting AutoPlay later starts nothing,
        /// whereas a real player's state follows actual playback.
        /// </summary>
        void OnSourceChanged()
        {
            var state = Source != null && AutoPlay ? PlayerState.Playing : PlayerState.Idle;
            screen.Text = Source == null ? "" : "video " + (state == PlayerState.Playing ? "playing" : "ready") + ": " + Source;
            if (state == State) return;
            State = state;
            PlayerStateChanged?.Invoke(this, new VideoPlayerStateChangedEventArgs(state));
        }
    }
}
