/*
 * View-model contract exposing an observable collection of realties and the selected realty, both
 * without setters.
 */
using Welnolin.SmartCitySpace.Models;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;

namespace Welnolin.SmartCitySpace.ViewModels.Base
{
    public interface IRealtyViewModel
    {
        ObservableCollection<Realty> Realties { get; }
        Realty SelectedRealty { get; }
    }
}
