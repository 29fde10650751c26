/*
 * Internal contract that reports whether a given role name is held.
 */
namespace Welnolin.SmartCitySpace.Auth
{
    internal interface IRoleKeeper
    {
        bool ContainsRole(string role);
    }
}
