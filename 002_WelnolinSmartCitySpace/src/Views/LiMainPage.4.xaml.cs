using System.Net.Http;

using Welnolin.SmartCitySpace.Audio;
using Welnolin.SmartCitySpace.Extensions;
using Welnolin.SmartCitySpace.ViewModels;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Device = Xamarin.Forms.Device;
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Views.RealtyView;
using Welnolin.SmartCitySpace.Services.Intefaces;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Models.ServiceModels.UreportEntities;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Localization;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms.Internals;
using Welnolin.SmartCitySpace.Constants;

namespace Welnolin.SmartCitySpace.Views
{
    public partial class LiMainPage : ContentPage, IRefreshableView
    {
    }
}
