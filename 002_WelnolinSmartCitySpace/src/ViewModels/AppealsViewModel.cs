/*
 * Drives the appeals screens: AppealsViewModel pages through the appeals of the selected realty
 * and opens a form for a new one, and AppealViewModel shows one appeal's message thread and sends
 * replies. Both get their items through GetListData, which the refreshable base calls with an
 * offset and limit. Replies collect attachments from the camera or a picker in AttachmentModels. A
 * successful send appends local copies of the text and each file to Items and empties the inputs.
 * HasAttachments is computed, so every change to the attachments raises its notification by hand.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.WebWork;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class AppealsViewModel : RefreshableRealtyViewModel<Appeal>
    {

        public IAppealWebWork DataStore => DependencyService.Get<IAppealWebWork>();
        public Command LoadCommand { get; set; }
        public Command OpenFormCommand { get; set; }

        public AppealsViewModel()
        {
            // Reloads from offset 0 with refresh set, using the base Limit as the page size.
            LoadCommand = new Command(async () => await ExecuteLoadAsync(0, Limit, true));
            OpenFormCommand = new Command(async () => {
                var page = new NewAppealPage();
                // The form view model gets the current realty and starts loading before the page
                // is shown.
                var vm = new UserAppealViewModel { Realty = SelectedRealty };
                vm.LoadCommand.Execute(null);
                page.BindingContext = vm;
                await App.Current.MainPage.Navigation.PushAsync(page);
            });
            IsBusy = false;
        }

        protected override async Task<List<Appeal>> GetListData(int offset, int limit)
        {
            // Appeals are requested by the selected realty's account number, so a realty must be
            // selected before a load.
            return await DataStore.GetAppealsAsync(SelectedRealty.AccountNumber, offset, limit);
        }

        public override void OnRealtyChanged(Realty newRealty)
        {
            base.OnRealtyChanged(newRealty);
            // Every realty change reloads the list from the start.
            LoadCommand.Execute(null);
        }
    }

    /// <summary>
    /// Appeal must be set before LoadCommand or RefreshAsync runs, since GetListData reads
    /// Appeal.Id.
    /// </summary>
    public class AppealViewModel : RefreshableViewModel<AppealMessage>
    {
        public IAppealWebWork DataStore => DependencyService.Get<IAppealWebWork>();

        public Command LoadCommand { get; set; }
        public Appeal Appeal { get; set; }
        public Command SendMessageCommand { get; set; }
        public Command MakePhoto { get; set; }
        public Command OpenFile { get; set; }
        public Command RemoveImage { get; set; }
        public string MessageText { get; set; }
        public Command ViewImage { get; set; }
        public ImageSource PhotoImageSource { get; set; }
        public string PhotoImageFilePath { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<AttachmentModel> AttachmentModels
        {
            get; set;
        }

        public bool HasAttachments => AttachmentModels != null && AttachmentModels.Count > 0;

        public AppealViewModel()
        {
            MessageText = string.Empty;
            AttachmentModels = new System.Collections.ObjectModel.ObservableCollection<AttachmentModel>();

            // Loads the first 100 messages of the thread as a single page.
            LoadCommand = new Command(async () => await ExecuteLoadAsync(0, 100, true));
            SendMessageCommand = new Command(async () => await ExecuteSendMessageCommand());
            MakePhoto = new Command(async () => await ExecuteMakePhoto());
            OpenFile = new Command(async () => await ExecuteOpenFile());
            ViewImage = new Command<object>(async x =>
            {
                var page = new ImageViewPage();
                page.BindingContext = x;
                await App.Current.MainPage.Navigation.PushAsync(page);
            });
            RemoveImage = new Command<object>(async path =>
            {
                if (path is AttachmentModel && path != null)
                {
                    // Attachments are matched by Path; when several entries share a path, only the
                    // first one is removed per call.
                    if (AttachmentModels.Where(x => x.Path == (path as AttachmentModel).Path).Any())
                    {
                        AttachmentModels.Remove(AttachmentModels.Where(x => x.Path == (path as AttachmentModel).Path).First());
                        OnPropertyChanged(nameof(AttachmentModels));
                        OnPropertyChanged(nameof(HasAttachments));
                    }
                }
            });
            IsBusy = false;
        }
        async Task ExecuteSendMessageCommand()
        { 
            // This guard stops a second send while the first is still in flight.
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                // Nothing is sent when there are no attachments and the text is empty; a file-only
                // message sends an empty text.
                if (!HasAttachments && string.IsNullOrEmpty(MessageText)) return;
                // Turns a null text into an empty string before posting.
                if (string.IsNullOrEmpty(MessageText)) MessageText = "";
                var result = await DataStore.PostAppealMessage(Appeal, MessageText, AttachmentModels.ToList());
                // When the result fails, the text and attachments are kept for another attempt.
                if (!result.Success) return;
                // The local echoes are one outgoing message for the text and one per attachment,
                // showing its display name and path. All of them are stamped with the device's
                // local time.
                if (!string.IsNullOrEmpty(MessageText))
                    Items.Add(new AppealMessage { Message = MessageText, CreateDate = System.DateTime.Now, IsOutgoingMessage = true });
                foreach (var item in AttachmentModels)
                {
                    Items.Add(new AppealMessage { Message = item.DisplayName, CreateDate = System.DateTime.Now, IsOutgoingMessage = true, Files = new List<Models.FileInfo> { new Models.FileInfo { Path = item.Path } } });
                }
                // The inputs are cleared only after a successful send.
                MessageText = string.Empty;
                OnPropertyChanged(nameof(MessageText));
                AttachmentModels.Clear();
                OnPropertyChanged(nameof(AttachmentModels));
                OnPropertyChanged(nameof(HasAttachments));
            }
            catch (System.Exception ex)
            {
                App.RegisterException(ex);
            }
            finally
            {
                // This also runs on the early returns, so IsBusy is always reset.
                IsBusy = false;
            }
        }

        internal async Task RefreshAsync()
        {
            // Performs the same first-100 reload as LoadCommand, but callers can await it.
            await ExecuteLoadAsync(0, 100, true);
        }

        protected override async Task<List<AppealMessage>> GetListData(int offset, int limit)
        {
            // Messages are requested by the appeal's Id.
            return await DataStore.GetAppealMessagesAsync(Appeal.Id, offset, limit);
        }

        async Task ExecuteMakePhoto()
        {
            if (await MediaHelper.Instance.CanMakePhoto() != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                await App.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE), Text.Get(TT.NO_PERMISSIONS), Text.Get(TT.CLOSE));
            }

            var photo = await MediaHelper.Instance.MakePhoto("smartcityspace");
            // A null photo adds nothing and leaves the current attachments as they are.
            if (photo == null)
                return;

            PhotoImageFilePath = photo.Path;
            OnPropertyChanged(nameof(PhotoImageFilePath));
            // The stream is opened lazily when the image loads, and the media file is disposed
            // once its stream has been taken; photo.Path is read for the attachment before that
            // happens.
            PhotoImageSource = ImageSource.FromStream(() =>
            {
                var stream = photo.GetStream();
                photo.Dispose();
                return stream;
            });
            OnPropertyChanged(nameof(PhotoImageSource));
            AttachmentModels.Add(AttachmentModel.CreateFromPath(photo.Path));
            OnPropertyChanged(nameof(AttachmentModels));
            OnPropertyChanged(nameof(HasAttachments));
        }

        async Task ExecuteOpenFile()
        {
            if (await MediaHelper.Instance.CanMakePhoto() != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                await App.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE), Text.Get(TT.NO_PERMISSIONS), Text.Get(TT.CLOSE));
            }
            // On iOS the file comes from MediaHelper.OpenPhoto and its Path is used. Other
            // platforms go through OpenFile, whose FileResult supplies FullPath.
            if (Device.RuntimePlatform == Device.iOS)
            {
                var photo = await MediaHelper.Instance.OpenPhoto();
                if (photo == null)
                    return;

                PhotoImageFilePath = photo.Path;
                OnPropertyChanged(nameof(PhotoImageFilePath));
                AttachmentModels.Add(AttachmentModel.CreateFromPath(photo.Path));
                OnPropertyChanged(nameof(AttachmentModels));
                OnPropertyChanged(nameof(HasAttachments));
            }
            else
            {
                FileResult photo = await MediaHelper.Instance.OpenFile();
                if (photo == null)
                    return;

                PhotoImageFilePath = photo.FullPath;
                OnPropertyChanged(nameof(PhotoImageFilePath));
                AttachmentModels.Add(AttachmentModel.CreateFromPath(photo.FullPath));
                OnPropertyChanged(nameof(AttachmentModels));
                OnPropertyChanged(nameof(HasAttachments));
            }
        }
    }
}
