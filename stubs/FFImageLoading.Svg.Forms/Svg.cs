// Stand-in for FFImageLoading.Svg.Forms (Xamarin.FFImageLoading.Svg.Forms, not served here):
// SvgCachedImage is a CachedImage; SvgImageSource reads the SVG from an assembly's embedded
// resources (not rasterised: the stand-in phone shows image sources as text).
using System.IO;
using System.Reflection;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
    }

    public class SvgImageSource : StreamImageSource
    {
        public string Resource { get; private set; }

        public static SvgImageSource FromResource(string resource, Assembly resolvingAssembly)
        {
            var source = new SvgImageSource { Resource = resource };
            source.Stream = token => System.Threading.Tasks.Task.FromResult(resolvingAssembly.GetManifestResourceStream(resource));
            return source;
        }

        public override string ToString() => "resource:" + Resource;
    }
}
