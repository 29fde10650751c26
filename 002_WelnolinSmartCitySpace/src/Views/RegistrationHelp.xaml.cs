/*
 * Shows registration help: each time the page appears it logs a help analytics event, and its
 * buttons dial a phone number or compose an email using the value in each button's
 * CommandParameter.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegistrationHelp : ContentPage
	{
		public RegistrationHelp()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Runs on every appearance, not just the first, so repeat visits are counted.
			Analytics.TrackEvent("Help", new Dictionary<string, string> {
			{ "Page", "RegistrationHelp" }
		});
		}

		private void Button_Clicked(object sender, EventArgs e)
		{
			Button button = sender as Button;

			if (button == null) return;

			button.DialNumberFromButtonCommandParameter();
		}

		private async void EmailButton_Clicked(object sender, EventArgs e)
		{
			Button button = sender as Button;

			if (button == null) return;

			var appSettings = DependencyService.Get<Applied.IAppSettings>().GetAppSettings();
			var organizationName = appSettings.OrganizationName;

			// The subject ends with the configured organization name, and the body is empty.
			await XFExtentions.SendEmail("Вопрос по мобильному приложению " + organizationName, "", new List<string> { (string)button.CommandParameter });
		}
	}
}
