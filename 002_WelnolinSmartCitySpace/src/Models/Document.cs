/*
 * Named link to a document. IsEmpty is true only when both Url and Name are null, empty or
 * whitespace.
 */
namespace Welnolin.SmartCitySpace.Models
{
    public class Document
    {
        public string Url { get; set; }
        public string Name { get; set; }

        public bool IsEmpty => string.IsNullOrWhiteSpace(Url) && string.IsNullOrWhiteSpace(Name);
    }
}
