/*
 * Pages the list of polls through RefreshableViewModel, which calls GetListData with an offset and
 * limit that pass straight to the poll service. LoadCommand reloads from offset 0 with the base
 * class's Limit.
 */
using System;
using System.Collections.Generic;
using Welnolin.SmartCitySpace.Models;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.WebWork;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class PollsViewModel : RefreshableViewModel<Poll>
    {
        public IPollWebWork DataStore => DependencyService.Get<IPollWebWork>();

        public Command LoadCommand { get; set; }

        public PollsViewModel()
        {
            LoadCommand = new Command(async () => await ExecuteLoadAsync(0, Limit, true));

            IsBusy = false;
        }

        protected override async Task<List<Poll>> GetListData(int offset, int limit)
        {
            return await DataStore.GetPollsAsync(offset, limit);
        }
    }
}
