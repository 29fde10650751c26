/*
 * Named phone entry with separate Number and DisplayNumber strings.
 */
namespace Welnolin.SmartCitySpace.Models
{
    public class PhoneNumber
    {
        public string Name { get; set; }
        public string Number { get; set; }
        public string DisplayNumber { get; set; }
    }
}
