/*
 * Modal page that creates a new Realty with a placeholder address and account number, and binds
 * its view to that item. Save broadcasts the item through MessagingCenter as "AddPropertyObject"
 * and then closes the page; Cancel closes it without sending anything.
 */
using Welnolin.SmartCitySpace.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewPropertyObjectPage : ContentPage
    {
        public Realty Item { get; set; }

        public NewPropertyObjectPage()
        {
            InitializeComponent();

            Item = new Realty
            {
                Address = "улица, дом, квартира",
                PrimaryAccount = new Account
                {
                    AccountNumber = ("1234567890")
                }
            };

            // Using the page itself as the binding context lets view bindings reach the new item
            // through the Item property.
            BindingContext = this;
        }

        async void Save_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "AddPropertyObject", Item);
            await Navigation.PopModalAsync();
        }

        async void Cancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
