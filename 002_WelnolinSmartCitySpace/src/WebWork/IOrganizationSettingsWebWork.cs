/*
 * Fetches a list of phone numbers asynchronously and takes no arguments.
 */
using Welnolin.SmartCitySpace.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface IOrganizationSettingsWebWork
    {
        Task<List<PhoneNumber>> GetPhoneNumbers();
    }
}
