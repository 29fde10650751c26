/*
 * A user's property (realty) with its accounts, status labels and per-feature permission flags.
 * The view reads these flags to decide which sections to show. The class also serves as a XAML
 * markup extension that returns itself. It carries a command that navigates the Shell to the
 * account view.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Models
{
    public class Realty : IId, IMarkupExtension
    {
        public enum RealtyType { Garage, Apartment, House, Unknown, Other }
        public RealtyType Type { get; set; } = RealtyType.Other;

        /// <summary>
        /// Icon code passed through ParseAsUnicodeIcon to get the glyph.
        /// </summary>
        public string RealtyTypeIcon { get; set; } = "F084";

        public string Id { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Null when PrimaryAccount is null.
        /// </summary>
        public string AccountNumber => PrimaryAccount?.AccountNumber;
        public Account PrimaryAccount { get; set; }
        public string MetersStatusLabel { get; set; }
        public string BillsStatusLabel { get; set; }
        public string RealtyTypeName{ get; set; }
        public List<Account> Accounts { get; set; } = new List<Account>();
        public bool MetersAllowed { get; set; }
        /// <summary>
        /// Передача показаний
        /// </summary>
        public bool TransferMetersAllowed { get; set; }
        public bool CCTVAllowed { get; set; }
        public bool PollAllowed { get; set; }
        public bool BillsAllowed { get; set; }
        public bool AppealsAllowed { get; set; }
        public bool NewsAllowed { get; set; }
        public bool ProblemRequestAllowed { get; set; }
        public bool MarketplaceAllowed { get; set; }

        public Command GoToAccount { get; set; }

        public Realty()
        {
            // Navigates using the Realty passed as the command parameter, not this instance. Any
            // other parameter, including null, does nothing. A null AccountNumber produces an
            // empty id in the route.
            GoToAccount = new Command(async (x) =>
            {
                if (x != null && x is Realty r)
                {
                    await Shell.Current.GoToAsync($"//app/realty/accountview?id={r.AccountNumber}");
                }
            });
        }

        /// <summary>
        /// Returning this lets XAML use a Realty element directly wherever a value is expected.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public string ParsedUnicodeIcon => RealtyTypeIcon.ParseAsUnicodeIcon();

        /// <summary>
        /// These flags can only be set from inside this assembly.
        /// </summary>
        public bool NewspapersAllowed { get; internal set; }
        public bool SaldoAllowed { get; internal set; }
    }
}
