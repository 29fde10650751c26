// Stand-in for the file the Xamarin.CommunityToolkit package's source generator adds to every
// project that references the toolkit (compiled into 002 through its csproj). Its call to XCT.Init
// makes the toolkit a referenced assembly, which XamlC needs to resolve the toolkit's xmlns URI.
namespace Xamarin.CommunityToolkit.Initializer
{
    internal sealed class XCTInitCaller
    {
        public void CallInit()
        {
            Xamarin.CommunityToolkit.Helpers.XCT.Init();
        }
    }
}
