/*
 * Declares two enums: MeterType splits electricity into general, day and night readings, while
 * ResourceType keeps electricity as a single value.
 */
namespace Welnolin.SmartCitySpace.Models
{
    public enum MeterType
    {
        ElectricityGeneral,
        ElectricityDay,
        ElectricityNight,
        ColdWater,
        HotWater,
        Heat,
        Gas,
        Other
    }

    public enum ResourceType
    {
        Electricity,
        ColdWater,
        HotWater,
        Heat,
        Gas,
        Other
    }
}
