using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Welnolin.SmartCitySpace.ViewModels;
using Xamarin.CommunityToolkit.UI.Views.Options;

namespace Welnolin.SmartCitySpace.Views
{
    [QueryProperty(nameof(ObjectId), "id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BillsPaymentsPage : ContentPage
	{
        /// <summary>
        /// Filled by Shell navigation from the "id" query parameter, so it stays null until
        /// navigation with that parameter reaches this page.
        /// </summary>
        public string ObjectId { get; set; }

	}
}
