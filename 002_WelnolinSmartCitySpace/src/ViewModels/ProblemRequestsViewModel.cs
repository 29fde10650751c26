/*
 * Lists the problem requests of the selected realty in pages, using the offset and limit paging
 * from RefreshableRealtyViewModel. It reloads from the start whenever the realty changes. It also
 * opens a new-request form already bound to that realty.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.WebWork;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class ProblemRequestsViewModel : RefreshableRealtyViewModel<ProblemRequest>
    {
        public IProblemRequestWebWork DataStore => DependencyService.Get<IProblemRequestWebWork>();

        public Command LoadCommand { get; set; }
        public Command OpenFormCommand { get; set; }

        public ProblemRequestsViewModel()
        {
            // Always starts from offset 0 with the base class's Limit.
            LoadCommand = new Command(async () => await ExecuteLoadAsync(0, Limit, true));

            OpenFormCommand = new Command(async () =>
            {
                var page = new NewProblemRequestPage();

                // Setting Realty in the initializer already starts the porch load. LoadCommand
                // then fills the rest of the form before the page is shown.
                var vm = new ProblemRequestViewModel()
                {
                    Realty = SelectedRealty
                };
                vm.LoadCommand.Execute(null);

                page.BindingContext = vm;

                await Shell.Current.Navigation.PushAsync(page);
            });

            IsBusy = false;
        }

        protected override async Task<List<ProblemRequest>> GetListData(int offset, int limit)
        {
            // When no realty is selected, an empty page is returned and no request is made.
            if (SelectedRealty != null)
            {
                return await DataStore.GetProblemRequestsAsync(SelectedRealty.Id, offset, limit);
            }
            return new List<ProblemRequest>();
        }

        public override void OnRealtyChanged(Realty newRealty)
        {
            base.OnRealtyChanged(newRealty);
            // A realty change restarts the list from the first page.
            LoadCommand.Execute(null);
        }
    }
}
