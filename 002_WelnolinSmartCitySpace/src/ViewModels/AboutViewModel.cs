/*
 * Screen model for the About page: sets the page title and exposes a command that opens a fixed
 * web address in the device browser.
 */
using System;
using System.Windows.Input;
using Welnolin.SmartCitySpace.ViewModels;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            Title = "About";

            OpenWebCommand = new Command(() => Device.OpenUri(new Uri("https://xamarin.com/platform")));
        }

        public ICommand OpenWebCommand { get; }
    }
}
