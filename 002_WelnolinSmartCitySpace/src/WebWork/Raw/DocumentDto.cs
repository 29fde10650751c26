/*
 * A link and its display name, as listed in a poll's Urls.
 */
namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class DocumentDto
    {
        public string Url { get; set; }
        public string UrlName { get; set; }
    }
}
