/*
 * Drives a single poll page: registering that the poll was viewed, posting the user's vote,
 * loading the poll's statistics and opening attached documents. Each server action checks and sets
 * IsBusy, so one started while another is running returns at once, and each logs exceptions
 * through App.RegisterException. SelectedPoll must be set before the commands run. After a
 * successful vote the page is popped, and the page beneath is refreshed if it implements
 * IRefreshableView.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class PollViewModel : BaseViewModel
    {        
        public Poll SelectedPoll { get; set; }
        public IPollWebWork DataStore => DependencyService.Get<IPollWebWork>();
        public Command RegisterViewAnalytics { get; set; }
        public Command PostVoteCommand { get; set; }
        public Command DownloadDocumentCommand { get; set; }
        public Command LoadStatisticsCommand { get; set; }
        public PollStatisticsDto PollStatistics { get; set; }

        public PollViewModel() 
        {
            RegisterViewAnalytics = new Command(async () => { await RegisterViewAnalyticsAsync(); });
            PostVoteCommand = new Command(async () => { await ExecutePostCommand(); });
            LoadStatisticsCommand = new Command(async () => { await ExecuteLoadStatisticsCommand(); });
            DownloadDocumentCommand = new Command<object>(async arg => { await ExecuteDownloadDocumentCommand(arg); });
            IsBusy = false;
        }

        private async Task ExecuteDownloadDocumentCommand(object param)
        {
            // Anything other than a Document is ignored; the document's Url is handed to
            // MediaHelper to open outside the app.
            if (param != null && param is Document)
            {
                MediaHelper.Instance.OpenInExternalProgram((param as Document).Url);
            }
        }

        private async Task ExecuteLoadStatisticsCommand()
        {
            if (IsBusy) { return; }
            IsBusy = true;
            try
            {
                // Replaced as a whole and announced by name, because PollStatistics has an
                // auto-property setter that raises no notification.
                PollStatistics = await DataStore.GetPollStatisticsAsync(SelectedPoll);
                OnPropertyChanged(nameof(PollStatistics));
            }
            catch (Exception exception) { App.RegisterException(exception); }
            finally { IsBusy = false; }
        }

        private async Task ExecutePostCommand()
        {
            if (IsBusy) { return; }
            IsBusy = true;
            try
            {
                var postResult = await DataStore.PostPollAsync(SelectedPoll);
                // A failed post shows a message looked up from the result's MessageToken, with the
                // data-retrieving error text as the default, and returns without leaving the page.
                if (!postResult.Success) 
                {
                    await Application.Current.MainPage.DisplayAlert
                    (
                        Text.Get(TT.MESSAGE),
                        Text.GetOrDefault(postResult.MessageToken, Text.Get(TT.DATA_RETRIEVING_ERROR)),
                        Text.Get(TT.CLOSE)
                    );
                    return;
                }
                await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE), Text.Get(TT.DATA_SUBMISSION_CONFIRMATION), Text.Get(TT.CLOSE));
                // The page is popped only after the user closes the confirmation dialog.
                await Application.Current.MainPage.Navigation.PopAsync();
                // After the pop, the last entry of the navigation stack is the page now on top; it
                // is refreshed if it implements IRefreshableView.
                var tmp = Application.Current.MainPage.Navigation.NavigationStack.ElementAt(Application.Current.MainPage.Navigation.NavigationStack.Count - 1);
                if (tmp is Views.IRefreshableView) { (tmp as Views.IRefreshableView).Refresh(); }
            }
            catch (Exception exception) { App.RegisterException(exception); }
            finally { IsBusy = false; }
        }

        public async Task RegisterViewAnalyticsAsync()
        {
            // Shares IsBusy with the other actions, so a view registration made while a vote or
            // statistics load is running is skipped.
            if (IsBusy) { return; }
            IsBusy = true;
            try
            {
                await DataStore.RegisterPollViewAsync(SelectedPoll);
            }
            catch (Exception exception) { App.RegisterException(exception); }
            finally { IsBusy = false; }
        }
    }
}
