/*
 * Loads the organization's phone numbers when LoadCommand runs and shows them in PhoneNumbers. The
 * command returns at once while IsBusy is set and resets the flag in finally, so a failed request
 * still lets the next run through.
 */
using System;
using System.Collections.ObjectModel;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class OrganizationSettingsViewModel : BaseViewModel
    {
        public IOrganizationSettingsWebWork DataStore => DependencyService.Get<IOrganizationSettingsWebWork>(); 

        public Command LoadCommand { get; set; }
        public ObservableCollection<PhoneNumber> PhoneNumbers { get; set; }

        public OrganizationSettingsViewModel()
        {
            // Created once; each load refills this same instance, so views bound to it keep their
            // binding.
            PhoneNumbers = new ObservableCollection<PhoneNumber>();

            LoadCommand = new Command(async () =>
            {
                if (IsBusy) { return; }
                IsBusy = true;
                try
                {
                    var result = await DataStore.GetPhoneNumbers();
                    // Clears before adding, so each run of LoadCommand shows the list once.
                    PhoneNumbers.AddAll(result, true);
                    // Raised for the property itself, on top of the collection's own change
                    // events.
                    OnPropertyChanged(nameof(PhoneNumbers));
                }
                finally {IsBusy = false;}
            });

            IsBusy = false;
        }
    }
}
