/*
 * Appeal written by a user, with subject and message text, linked to a realty and an account by
 * id.
 */
namespace Welnolin.SmartCitySpace.Models
{
    public class UserAppeal : IId
    {
        public string Subject { get; set; }
        public string Message { get; set; }
        public string Id { get; set; }
        public string RealtyId { get; set; }
        public string AccountId { get; set; }
    }
}
