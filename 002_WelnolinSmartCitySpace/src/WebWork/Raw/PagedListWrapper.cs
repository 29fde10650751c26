/*
 * A page of results with offset, limit, page number and size; List starts empty so a missing list
 * stays empty rather than null.
 */
using System.Collections.Generic;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class PagedListWrapper<T>
    {
        public int Offset { get; set; }
        public int Limit { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public List<T> List { get; set; } = new List<T>();
    }
}
