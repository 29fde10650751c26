/*
 * Code-behind for a contacts page whose buttons hand their CommandParameter to helper extensions
 * for dialing or emailing. Email subjects include the organization name from the app settings
 * service.
 */
using System;
using System.Collections.Generic;
using Welnolin.SmartCitySpace.Applied;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DevContactsPage : ContentPage
    {
        public DevContactsPage()
        {
            InitializeComponent();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;
            // Handlers attached to anything other than a Button do nothing.
            if (button == null) return;
            button.DialNumberFromButtonCommandParameter();
        }

        private async void EmailButton_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;
            if(button == null) return;
            var appSettingsProvider = DependencyService.Get<IAppSettings>();
            string organizationName = appSettingsProvider.GetAppSettings().OrganizationName;
            // The body is empty and the only recipient is the button's CommandParameter, which
            // must be a string; any other type makes the cast throw.
            await XFExtentions.SendEmail($"Вопрос по мобильному приложению {organizationName}", "",
                new List<string> {(string)button.CommandParameter });
        }

        private void Test_Clicked(object sender, EventArgs e)
        {
            // The push is not awaited, so the handler returns before navigation completes.
            Navigation.PushAsync(new ThemeStylesBattlePage());
        }
    }
}
