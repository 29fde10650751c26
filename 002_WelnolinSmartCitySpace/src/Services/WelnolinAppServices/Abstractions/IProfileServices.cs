/*
 * Declares an empty profile services contract with no members to implement.
 */
using Welnolin.SmartCitySpace.Models;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Welnolin.SmartCitySpace.Services.WelnolinAppServices.Abstractions
{
    interface IProfileServices
    {
    }

}
