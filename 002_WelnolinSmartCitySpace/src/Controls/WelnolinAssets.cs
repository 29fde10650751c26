/*
 * Empty placeholder class in the controls namespace with no state or behavior.
 */
namespace Welnolin.SmartCitySpace.Controls
{
   public class WelnolinAssets
    {
        public WelnolinAssets()
        {
        }
    }
}
