/*
 * Grades a meter value's state on three levels, from error to OK.
 */
namespace Welnolin.SmartCitySpace.Controls
{
    public enum MeterValueStatus
    {
        Error,
        Warning,
        OK
    }
}
