using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services.Utils.Abstractions;
using Welnolin.SmartCitySpace.Services.WelnolinAppServices.Abstractions;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Essentials;

namespace Welnolin.SmartCitySpace.Services.WelnolinAppServices
{
}
