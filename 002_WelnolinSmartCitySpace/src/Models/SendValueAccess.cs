/*
 * Access states: allow, allow with notification, restrict, or UNKNOWN.
 */
namespace Welnolin.SmartCitySpace.Models
{
    public enum SendValueAccess
    {
        ALLOW,
        ALLOW_WITH_NOTIFICATION,
        RESTRICT,
        UNKNOWN
    }
}
