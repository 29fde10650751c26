/*
 * Lookup entries for problem types, porches and floors. Each exposes its own external id property
 * as the read-only IId.Id.
 */
namespace Welnolin.SmartCitySpace.Models
{
    public class ProblemType : IId
    {
        // это сделано чтобы работал интерфейс IId :(
        public string ExternalId { get; set; }
        public string Name { get; set; }
        public string ProblemPlaceType { get; set; }
        public bool Active { get; set; }

        #region IId
        public string Id => ExternalId;
        #endregion
    }

    public class Porch : IId
    {
        // это сделано чтобы работал интерфейс IId :(
        public string VerCommonId { get; set; }
        #region IId
        public string Id => VerCommonId;
        #endregion 

        public string PorchNumber { get; set; }
        public int FloorCount { get; set; }

        /// <summary>
        /// Returns PorchNumber, or an empty string when it is null.
        /// </summary>
        public string Name
        {
            get
            {
                if (PorchNumber != null)
                {
                    return PorchNumber;
                }
                return string.Empty;
            }
        }
    }
    public class Floor : IId
    {
        // это сделано чтобы работал интерфейс IId :(
        public string ExternalId { get; set; }
        #region IId
        public string Id => ExternalId;
        #endregion 
        public string Name { get; set; }
    }
}
