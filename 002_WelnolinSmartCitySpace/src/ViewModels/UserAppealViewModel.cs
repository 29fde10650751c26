/*
 * Backs a form that sends a user appeal about a selected realty, with up to five attachments.
 * LoadCommand fills PropertyObjects from IRealtyWebWork and re-selects the realty whose Id matches
 * UserAppeal.RealtyId. Setting Realty copies its ids into UserAppeal. The photo and file commands
 * check permission and the attachment limit, then append an AttachmentModel. SendCommand turns on
 * validation display and stops unless the subject and comment flags, set through their public
 * setters, are both true. It then posts the appeal with the attachments. On success it pops the
 * page and refreshes the page left on top if that page implements IRefreshableView.
 */
using FFImageLoading.Forms;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.WebWork;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class UserAppealViewModel : BaseViewModel
    {
        #region Props

        /// <summary>
        /// Resolved from DependencyService on each access rather than cached.
        /// </summary>
        public IAppealWebWork DataStore => DependencyService.Get<IAppealWebWork>();

        private Realty realty;

        /// <summary>
        /// A null value leaves the ids already in UserAppeal unchanged. UserAppeal must exist
        /// before any non-null assignment; the constructor creates it before any realty is chosen.
        /// </summary>
        public Realty Realty
        {
            get
            {
                return realty;
            }
            set
            {
                realty = value;

                if (realty != null)
                {
                    // The account id becomes null when the realty has no primary account.
                    UserAppeal.AccountId = realty.PrimaryAccount?.Id;
                    UserAppeal.RealtyId = realty.Id;
                }

                OnPropertyChanged(nameof(Realty));
            }
        }
        public ObservableCollection<Realty> PropertyObjects { get; set; }

        /// <summary>
        /// Falls back to a new MockPropertyDataStore whenever no implementation is registered.
        /// </summary>
        public IDataStore<Realty> PropertyDataStore => DependencyService.Get<IDataStore<Realty>>() ?? new MockPropertyDataStore();
        public UserAppeal UserAppeal { get; internal set; }

        public Command LoadCommand { get; set; }
        public Command SendCommand { get; set; }
        public Command RemoveImage { get; set; }
        public Command MakePhoto { get; set; }
        public Command OpenFile { get; set; }
        public Command OpenPhoto { get; set; }

        /// <summary>
        /// Upper bound on attachments: with 5 already added, every add command shows the limit
        /// alert and returns.
        /// </summary>
        const int ATTACHMENT_COUNT = 5;
        private bool _subjectValidationOK;
        private bool _commentValidationOK;
        public ObservableCollection<AttachmentModel> AttachmentModels { get; set; }
        #endregion Props

        #region Ctor
        public UserAppealViewModel()
        {
            PropertyObjects = new ObservableCollection<Realty>();

            AttachmentModels = new ObservableCollection<AttachmentModel>();

            // Starts not busy so that the first LoadCommand passes its re-entry guard.
            IsBusy = false;

            LoadCommand = new Command(async () => await ExecuteLoadCommand());

            SendCommand = new Command(() => ExecuteSendCommand());

            MakePhoto = new Command(async () => await ExecuteMakePhoto());
            OpenPhoto = new Command(async () => await ExecuteOpenPhoto());
            OpenFile = new Command(async () => await ExecuteOpenFile());

            // Removes the first attachment whose Path equals the parameter's Path. A parameter
            // that is not an AttachmentModel, or a path not in the list, changes nothing.
            RemoveImage = new Command<object>(async (object path) =>
            {
                if (path is AttachmentModel && path != null && AttachmentModels.Where(x => x.Path == ((AttachmentModel)path).Path).Any())
                {
                    AttachmentModels.Remove(AttachmentModels.Where(x => x.Path == ((AttachmentModel)path).Path).First());
                    OnPropertyChanged(nameof(AttachmentModels));
                }
            });

            // Realty is still null here, so RealtyId and AccountId both start as null until a
            // realty is selected or matched by LoadCommand.
            UserAppeal = new UserAppeal
            {
         
                Message = string.Empty,
                RealtyId = Realty?.Id,
                Subject = string.Empty,
                AccountId = Realty?.PrimaryAccount?.AccountNumber
            };
        }
        #endregion Ctor


        private async Task ExecuteMakePhoto()
        {
            if (await MediaHelper.Instance.CanMakePhoto() != PermissionStatus.Granted)
            {
                await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE, Lan.CURRENT), 
                    Text.Get(TT.NO_PERMISSIONS, Lan.CURRENT), 
                    Text.Get(TT.CLOSE, Lan.CURRENT));
            }

            // The count is checked before the picker opens: 4 attachments allow a fifth, 5 stop
            // here.
            if (AttachmentModels.Count >= ATTACHMENT_COUNT)
            {
                await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE, Lan.CURRENT),
                    Text.Get(TT.ATTACHMENT_COUNT_LIMIT_EXCEEDED, Lan.CURRENT),
                    Text.Get(TT.CLOSE, Lan.CURRENT));
                return;
            }

            MediaFile file = await MediaHelper.Instance.MakePhoto("smartcityspace");
            // A null media result adds nothing.
            if (file is null) return;

            AttachmentModels.Add(AttachmentModel.CreateFromPath(file.Path));
            OnPropertyChanged(nameof(AttachmentModels));
        }

        private async Task ExecuteOpenPhoto()
        {
            if (await MediaHelper.Instance.CanMakePhoto() != PermissionStatus.Granted)
            {
                await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE, Lan.CURRENT),
                    Text.Get(TT.NO_PERMISSIONS, Lan.CURRENT),
                    Text.Get(TT.CLOSE, Lan.CURRENT));
            }

            if (AttachmentModels.Count >= ATTACHMENT_COUNT)
            {
                await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE, Lan.CURRENT),
                    Text.Get(TT.ATTACHMENT_COUNT_LIMIT_EXCEEDED, Lan.CURRENT),
                    Text.Get(TT.CLOSE, Lan.CURRENT));
                return;
            }

            MediaFile file = await MediaHelper.Instance.OpenPhoto();
            if (file is null) return;

            AttachmentModels.Add(AttachmentModel.CreateFromPath(file.Path));
            OnPropertyChanged(nameof(AttachmentModels));
        }


        private async Task ExecuteOpenFile()
        {
            if (await MediaHelper.Instance.CanMakePhoto() != PermissionStatus.Granted)
            {
                await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE, Lan.CURRENT),
                    Text.Get(TT.NO_PERMISSIONS, Lan.CURRENT),
                    Text.Get(TT.CLOSE, Lan.CURRENT));
            }
            if (AttachmentModels.Count >= ATTACHMENT_COUNT)
            {
                await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE, Lan.CURRENT),
                    Text.Get(TT.ATTACHMENT_COUNT_LIMIT_EXCEEDED, Lan.CURRENT),
                    Text.Get(TT.CLOSE, Lan.CURRENT));
                return;
            }

            // On iOS the photo picker is used and its Path kept; other platforms use the file
            // picker and its FullPath.
            if (Device.RuntimePlatform == "iOS")
            {
                MediaFile mf = await MediaHelper.Instance.OpenPhoto();
                if (mf is null) return;

                AttachmentModels.Add(AttachmentModel.CreateFromPath(mf.Path));
                OnPropertyChanged(nameof(AttachmentModels));
            }
            else
            {
                FileResult res = await MediaHelper.Instance.OpenFile();
                if (res is null) return;

                AttachmentModels.Add(AttachmentModel.CreateFromPath(res.FullPath));
                OnPropertyChanged(nameof(AttachmentModels));
            }
        }

        private void ExecuteSendCommand()
        {
            ExecuteAction(async () =>
            {
                // The first send attempt switches on validation display, so errors appear even
                // when sending is then blocked.
                if(!IsShowValidation)
                {
                    IsShowValidation = true;
                }

                if(!FormValidationSuccess)
                {
                    return;
                }

                // The attachments are passed as a list copy of the collection.
                WebWorkResult res = await DataStore.PostUserAppeal(UserAppeal, AttachmentModels.ToList());

                if (!res.Success)
                {
                    // The server's message token is shown when it has a localized text; otherwise
                    // the generic data retrieval error is shown.
                    await Application.Current.MainPage.DisplayAlert(
                        Text.Get(TT.MESSAGE, Lan.CURRENT),
                        Text.GetOrDefault(res.MessageToken, Text.Get(TT.DATA_RETRIEVING_ERROR, Lan.CURRENT), Lan.CURRENT),
                        Text.Get(TT.CLOSE, Lan.CURRENT));
                    return;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(
                    Text.Get(TT.MESSAGE, Lan.CURRENT),
                    Text.Get(TT.APPEAL_SEND_SUCCESS, Lan.CURRENT),
                    Text.Get(TT.CLOSE, Lan.CURRENT));

                    // After the pop, the last element of the navigation stack is the page now
                    // shown, and it is refreshed if it implements IRefreshableView.
                    await Application.Current.MainPage.Navigation.PopAsync();

                    var currPage = Application.Current.MainPage.Navigation.NavigationStack.ElementAt(Application.Current.MainPage.Navigation.NavigationStack.Count - 1);
                    if(currPage is IRefreshableView)
                    {
                        ((IRefreshableView)currPage).Refresh();
                    }
                }
            });
        }

        private async Task ExecuteLoadCommand()
        {
            // A call made while a load is running returns at once instead of loading twice.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                // The list is cleared before the request, so it stays empty or partly filled if
                // GetRealties or the loop throws.
                PropertyObjects.Clear();
                var properties = await DependencyService.Get<IRealtyWebWork>().GetRealties();
                foreach (var item in properties)
                {
                    PropertyObjects.Add(item);
                    // This replaces the selected Realty with the freshly loaded instance that has
                    // the same Id, which also rewrites the UserAppeal ids. The id is read from
                    // UserAppeal, as the picker clears Realty while its list is refilled.
                    if (item.Id == UserAppeal.RealtyId)
                    {
                        Realty = item;
                    }
                }
                OnPropertyChanged(nameof(PropertyObjects));
            }
            catch(Exception ex)
            {
                // Exceptions are registered and not rethrown, so the command never faults.
                App.RegisterException(ex);
            }
            finally
            {
                // Runs on success and failure alike, so a failed load does not block later loads.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Each flag setter also raises FormValidationSuccess, which is derived from both flags.
        /// </summary>
        public bool SubjectValidationOK
        {
            get
            {
                return _subjectValidationOK;
            }
            set
            {
                _subjectValidationOK = value;
                OnPropertyChanged(nameof(SubjectValidationOK));
                OnPropertyChanged(nameof(FormValidationSuccess));
            }
        }
        public bool CommentValidationOK
        {
            get
            {
                return _commentValidationOK;
            }
            set
            {
                _commentValidationOK = value;
                OnPropertyChanged(nameof(CommentValidationOK));
                OnPropertyChanged(nameof(FormValidationSuccess));
            }
        }
        /// <summary>
        /// True only when both flags are true; the setter ignores its value and only re-raises the
        /// notification.
        /// </summary>
        public bool FormValidationSuccess
        {
            get
            {
                return SubjectValidationOK && CommentValidationOK;
            }
            set
            {
                OnPropertyChanged(nameof(FormValidationSuccess));
            }
        }


    }


}
