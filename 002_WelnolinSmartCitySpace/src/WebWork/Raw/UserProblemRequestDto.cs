/*
 * Request body for reporting a problem at a realty and account. The desired time is nullable, so
 * it can be left unset.
 */
using System;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class UserProblemRequestDto
    {
        public string RealtyId { get; set; }
        public string AccountId { get; set; }
        public string ProblemTypeId { get; set; }
        public string Comment { get; set; }
        public string Porch { get; set; }
        public string Floor { get; set; }
        public DateTime? DesiredDatetime { get; set; }
        public string Phone { get; set; }

    }
}
