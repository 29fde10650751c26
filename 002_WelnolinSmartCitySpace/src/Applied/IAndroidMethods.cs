/*
 * Platform-service contract with one method that closes the running app.
 */
namespace Welnolin.SmartCitySpace.Applied
{
    public interface IAndroidMethods
    {
        void CloseApp();
    }
}
