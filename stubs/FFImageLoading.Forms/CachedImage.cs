// Stand-in for FFImageLoading.Forms (Xamarin.FFImageLoading.Forms, not served here): CachedImage is
// a plain Xamarin.Forms Image (no cache, no downsampling) that keeps the FFImageLoading settings the
// app sets. Also holds FFImageLoading.Work.ITransformation and the Android renderer's Init.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public bool DownsampleToViewSize { get; set; }

        public double DownsampleHeight { get; set; }

        public ImageSource LoadingPlaceholder { get; set; }

        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
    }

    public static class CachedImageEvents
    {
        public class DownloadProgressEventArgs : System.EventArgs
        {
        }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer) { }
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}
