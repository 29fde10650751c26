/*
 * Data for creating a problem request. It refers to the realty, account and problem type by id,
 * and porch and floor are free strings. DesiredDateTime is not nullable, so when unset it holds
 * DateTime.MinValue.
 */
using System;

namespace Welnolin.SmartCitySpace.Models
{
    public class UserProblemRequest : IId
    {
        public string RealtyId { get; set; }
        public string AccountId { get; set; }
        public string ProblemTypeId { get; set; }
        public string Comment { get; set; }
        public string Porch { get; set; }
        public string Floor { get; set; }
        public DateTime DesiredDateTime { get; set; }
        public string Phone { get; set; }
        public string Id { get; set; }
    }
}
