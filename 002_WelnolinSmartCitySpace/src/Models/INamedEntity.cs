/*
 * Has no access modifier, so it is internal; it exposes only a read-only Name.
 */
namespace Welnolin.SmartCitySpace.Models
{
    interface INamedEntity
    {
        string Name { get; }
    }
}
