using System.Web;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using CarouselView.FormsPlugin.Abstractions;

using Microcharts;

using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models.USPD.UserSettings;
using Welnolin.SmartCitySpace.Pages;
using Welnolin.SmartCitySpace.Pages.General;
using Welnolin.SmartCitySpace.Pages.ViewModelSales;
using Welnolin.SmartCitySpace.RFI.ReceiptsVerification;
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.AuthProviders.EsiaSupport;
using Welnolin.SmartCitySpace.WebWork.Query.USPD.UserSettings;
using Welnolin.SmartCitySpace.Pages.Archive;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

using Welnolin.SmartCitySpace.Offline.USPD.UserSettings;
using Welnolin.SmartCitySpace.Pages.ViewModelSales.ModalPages;

using Newtonsoft.Json;
using Welnolin.SmartCitySpace.Models.RFI.USPD.UserSettings;
using Welnolin.SmartCitySpace.Controls.PageBuilders;
using Welnolin.SmartCitySpace.Models.USPD.MeterReadings;

using Welnolin.SmartCitySpace.Models.TheReceipts;
using Welnolin.SmartCitySpace.Models.USPD.Receipts;
using Xamarin.CommunityToolkit.Extensions;
using Welnolin.SmartCitySpace.Offline.RFI.USPD;
using Welnolin.SmartCitySpace.Disposables;
using Welnolin.SmartCitySpace.Controls.General;
using AutoSuggestBox = dotMorten.Xamarin.Forms.AutoSuggestBox;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.RFI.TinkoffPayments;
using Welnolin.SmartCitySpace.Models.TheReceipts.Device.Contracts;
using Welnolin.SmartCitySpace.Models.RFI.TinkoffPayments;
using Welnolin.SmartCitySpace.RFI;
using Welnolin.SmartCitySpace.Data.View;

namespace Welnolin.SmartCitySpace
{
    public partial class App : Application
    {
    }
}
