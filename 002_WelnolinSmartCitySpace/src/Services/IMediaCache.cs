/*
 * Saves media lists under a data-type string, reads them back as MediaCacheData, and clears the
 * whole cache.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System.Collections.Generic;

namespace Welnolin.SmartCitySpace.Services
{
    public interface IMediaCache
    {
        void Save(string dataType, List<Media> media);

        MediaCacheData GetByDataType(string dataType);

        void Clear();
    }
}
