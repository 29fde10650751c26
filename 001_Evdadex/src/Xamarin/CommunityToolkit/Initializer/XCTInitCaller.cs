/*
 * Exposes the toolkit's XCT.Init call through an instance method.
 */
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit;

namespace Xamarin.CommunityToolkit.Initializer
{
    internal sealed class XCTInitCaller
    {
        public void CallInit()
        {
        	 XCT.Init();
        }
    }
}
