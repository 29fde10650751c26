/*
 * Backs the form for filing a problem request about a realty object, and the rating and
 * confirmation a user gives a request once it has been handled. Picking a realty loads its
 * porches. A single porch is selected automatically, which loads its floors, and a single floor is
 * selected the same way. Picking a date loads the hours offered for it. LoadCommand fills the
 * realty list, the user's phone, the problem types and the closest dates. SendCommand posts the
 * form with an optional photo path. SendRatingCommand posts the rating together with the
 * confirmation state held by the IsCompleted and IsIncompleted pair.
 */
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Auth.v1;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.WebWork;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class ProblemRequestViewModel : BaseViewModel
    {
        /// <summary>
        /// Resolved from DependencyService on every read, so each call site gets whatever
        /// implementation is registered at that moment.
        /// </summary>
        public IProblemRequestWebWork DataStore => DependencyService.Get<IProblemRequestWebWork>();

        private Realty realty;

        public Realty Realty
        {
            get => realty;
            // A null value is ignored, so the previous realty stays selected. Any non-null value,
            // even the same object, reloads the porch list.
            set
            {
                if (value != null)
                {
                    realty = value;
                    OnPropertyChanged(nameof(Realty));
                    ExecuteLoadPorchesCommand();
                }
            }
        }

        public ObservableCollection<Realty> PropertyObjects { get; set; }
        /// <summary>
        /// Falls back to a new MockPropertyDataStore whenever no IDataStore&lt;Realty&gt; is
        /// registered.
        /// </summary>
        public IDataStore<Realty> PropertyDataStore => DependencyService.Get<IDataStore<Realty>>() ?? new MockPropertyDataStore();

        private ProblemType selectedProblemType;
        private Porch selectedPorch;
        private DateTime selectedDate;
        private ProblemRequest _problemRequest;
        private string _phone;

        public ProblemRequest ProblemRequest
        {
            get => _problemRequest;
            // The value is dereferenced at once, so it must not be null. The rating is copied last
            // on purpose. When the state is "NOT_CONFIRMED", setting IsIncompleted also forces
            // UserRating to 0, and the next line then restores the stored rating, for example 4.
            internal set
            {
                _problemRequest = value;
                IsCompleted = "CONFIRMED" == _problemRequest.IsConfirmedByUser;
                IsIncompleted = "NOT_CONFIRMED" == _problemRequest.IsConfirmedByUser;
                UserRating = _problemRequest.Rating;
            }
        }

        public ObservableCollection<ProblemType> ProblemTypes { get; set; }
        public ObservableCollection<DateTime> ClosestDates { get; set; }
        public ObservableCollection<Porch> Porches { get; set; }
        public ObservableCollection<Floor> Floors { get; set; }

        public ProblemType SelectedProblemType
        {
            get => selectedProblemType;
            // IsRoom and IsCommon are computed from the selected type, so their change notices are
            // raised here.
            set
            {
                selectedProblemType = value;
                OnPropertyChanged(nameof(SelectedProblemType));
                OnPropertyChanged(nameof(IsRoom));
                OnPropertyChanged(nameof(IsCommon));
            }
        }

        /// <summary>
        /// Choosing a date loads the hours offered for it; the chosen hour is SelectedDateTime.
        /// </summary>
        public DateTime SelectedDate
        {
            get => selectedDate;
            set
            {
                selectedDate = value;
                OnPropertyChanged(nameof(SelectedDate));
                ExecuteLoadDesiredHoursCommand();
            }
        }

        public ObservableCollection<DateTime> DesiredHours { get; set; }

        public DateTime SelectedDateTime { get; set; }

        public Command LoadCommand { get; set; }
        public Command SendCommand { get; set; }
        public Command MakePhoto { get; set; }
        public Command OpenFile { get; set; }
        public Command ViewImage { get; set; }
        public Command SendRatingCommand { get; set; }

        public string PhotoImageFilePath { get; set; }

        public bool IsRoom
        {
            get => SelectedProblemType != null && "ROOM" == SelectedProblemType.ProblemPlaceType;
        }

        public bool IsCommon
        {
            get => SelectedProblemType != null && "COMMON" == SelectedProblemType.ProblemPlaceType;
        }

        /// <summary>
        /// Read afresh on each get, so the date picker's lower bound is the current moment whenever
        /// it is bound.
        /// </summary>
        public DateTime MinimumDate { get => DateTime.Now; }

        public Porch SelectedPorch
        {
            get => selectedPorch;
            // Floors is cleared before the new list is fetched so that floors of the previously
            // chosen porch are not shown while loading. SelectedFloor itself is left as it was.
            set
            {
                selectedPorch = value;
                OnPropertyChanged(nameof(SelectedPorch));
                Floors.Clear();
                OnPropertyChanged(nameof(Floors));
                ExecuteLoadFloorsCommand();
            }
        }

        private Floor selectedFloor;
        public Floor SelectedFloor
        {
            get => selectedFloor;
            set
            {
                selectedFloor = value;
                OnPropertyChanged(nameof(SelectedFloor));
            }
        }

        public string Phone
        {
            get => _phone;
            set
            {
                _phone = value;
                OnPropertyChanged(nameof(Phone));
            }
        }

        public override bool IsBusy
        {
            get => isBusy;
            // Uses the null-conditional call because the constructor sets IsBusy before
            // SendCommand exists.
            set
            {
                isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
                OnPropertyChanged(nameof(NotBusy));
                SendCommand?.ChangeCanExecute();
            }
        }

        public ProblemRequestViewModel()
        {
            PropertyObjects = new ObservableCollection<Realty>();
            ProblemTypes = new ObservableCollection<ProblemType>();
            ClosestDates = new ObservableCollection<DateTime>();
            DesiredHours = new ObservableCollection<DateTime>();
            Porches = new ObservableCollection<Porch>();
            Floors = new ObservableCollection<Floor>();

            // Runs before SendCommand is created, which is the case the null-conditional call in
            // the IsBusy setter covers.
            IsBusy = false;

            // Starts three independent loads. Each one goes through ExecuteAction rather than
            // awaiting the others.
            LoadCommand = new Command(() =>
            {
                ExecuteLoadCommand();
                ExecuteLoadProblemTypesCommand();
                ExecuteLoadClosestDatesCommand();
            });

            // The can-execute callback reads isSendBisy, and ExecuteSendCommand raises
            // ChangeCanExecute whenever it flips that flag.
            SendCommand = new Command(() =>
            {
                ExecuteSendCommand();
            }, () =>
            {
                return !isSendBisy;
            });

            MakePhoto = new Command(async () =>
            {
                await ExecuteMakePhoto();
            });

            OpenFile = new Command(async () =>
            {
                await ExecuteOpenFile();
            });

            // Assigned through the setter, which also derives IsCompleted, IsIncompleted and
            // UserRating from the new empty request.
            ProblemRequest = new ProblemRequest();

            // The command parameter becomes the image page's binding context unchanged.
            ViewImage = new Command(async (x) =>
            {
                var page = new ImageViewPage();
                page.BindingContext = x;
                await Application.Current.MainPage.Navigation.PushAsync(page);
            });

            SendRatingCommand = new Command((x) =>
            {
                ExecuteSendRatingCommand();
            });
        }

        private async Task ExecuteMakePhoto()
        {
            var permission = await MediaHelper.Instance.CanMakePhoto();
            if (permission != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE),
                    Text.Get(TT.NO_PERMISSIONS), Text.Get(TT.CLOSE));
            }

            var file = await MediaHelper.Instance.MakePhoto("smartcityspace");
            if (file == null)
            {
                return;
            }

            PhotoImageFilePath = file.Path;
            OnPropertyChanged(nameof(PhotoImageFilePath));
        }

        /// <summary>
        /// On iOS the pick goes through OpenPhoto and its Path. On other platforms it goes through
        /// OpenFile and its FullPath. A cancelled pick returns null and leaves the previous path in
        /// place.
        /// </summary>
        private async Task ExecuteOpenFile()
        {
            var permission = await MediaHelper.Instance.CanMakePhoto();
            if (permission != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE),
                    Text.Get(TT.NO_PERMISSIONS), Text.Get(TT.CLOSE));
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                var file = await MediaHelper.Instance.OpenPhoto();
                if (file == null)
                {
                    return;
                }

                PhotoImageFilePath = file.Path;
                OnPropertyChanged(nameof(PhotoImageFilePath));
            }
            else
            {
                var file = await MediaHelper.Instance.OpenFile();
                if (file == null)
                {
                    return;
                }

                PhotoImageFilePath = file.FullPath;
                OnPropertyChanged(nameof(PhotoImageFilePath));
            }
        }

        /// <summary>
        /// Re-entrancy guard for sending. It also drives SendCommand's can-execute state.
        /// </summary>
        bool isSendBisy = false;

        async void ExecuteSendCommand()
        {
            if (isSendBisy)
            {
                return;
            }

            // The flag is set before any await, so a second tap during the upload is refused both
            // by the guard and by the disabled command.
            isSendBisy = true;
            SendCommand.ChangeCanExecute();

            try
            {
                // Switches validation display on at the first send attempt, so errors appear only
                // after the user has tried to submit.
                if (!IsShowValidation)
                {
                    IsShowValidation = true;
                }
                // These early returns still pass through the finally block, which clears
                // isSendBisy again.
                if (!FormValidationSuccess || Realty == null)
                {
                    return;
                }

                var requestData = new UserProblemRequestDto()
                {
                    AccountId = Realty.PrimaryAccount?.Id,
                    RealtyId = Realty.Id,
                    Comment = ProblemRequest.Comment,                    
                    Floor = SelectedFloor?.Name,
                    Porch = SelectedPorch?.Name,
                    Phone = Phone,
                    ProblemTypeId = SelectedProblemType?.Id,
                    DesiredDatetime = null
                };
                // The chosen hour from DesiredHours is what gets sent, not SelectedDate.
                requestData.DesiredDatetime = SelectedDateTime;

                var result = await DataStore.PostUserProblemRequest(requestData, PhotoImageFilePath);

                if (!result.Success)
                {
                    // Shows the server's message token when it resolves through Text.GetOrDefault,
                    // and otherwise a generic post error.
                    await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE), Text.GetOrDefault(result.MessageToken, Text.Get(TT.DATA_POST_ERROR)), Text.Get(TT.CLOSE));
                    return;
                }

                await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE),
                    Text.Get(TT.PROBLEM_REQUEST_SEND_SUCCESS), Text.Get(TT.CLOSE));

                // After the form is popped, the page now on top of the stack is asked to refresh
                // when it implements IRefreshableView, so a list page can show the new request.
                await Application.Current.MainPage.Navigation.PopAsync();

                var current = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
                
                if (current is IRefreshableView refreshableView)
                {
                    refreshableView.Refresh();
                }
            }
            finally
            {
                isSendBisy = false;
                SendCommand.ChangeCanExecute();
            }
        }

        void ExecuteLoadCommand()
        {
            ExecuteAction(async () =>
            {
                PropertyObjects.Clear();

                // When the current realty is in the fresh list, it is replaced by the fresh
                // instance. Going through the Realty setter reloads the porches.
                foreach (var item in await DependencyService.Get<IRealtyWebWork>().GetRealties())
                {
                    PropertyObjects.Add(item);
                    if (Realty != null && item.Id == Realty.Id)
                    {
                        Realty = item;
                    }
                }
                OnPropertyChanged(nameof(PropertyObjects));

                // The phone field is overwritten with the account's phone only when user info
                // comes back.
                var user = await DependencyService.Get<IUserWebWorks>().GetCurrentUserInfo();
                if (user != null)
                {
                    Phone = user.Phone;
                    OnPropertyChanged(nameof(Phone));
                }
            });
        }

        void ExecuteLoadProblemTypesCommand()
        {
            ExecuteAction(async () =>
            {
                ProblemTypes.Clear();
                var problemTypes = await DependencyService.Get<IProblemRequestWebWork>().GetProblemTypesAsync();

                problemTypes.ForEach( x => {
                    ProblemTypes.Add(x);
                });

                OnPropertyChanged(nameof(PropertyObjects));
            });
        }
        
        void ExecuteLoadClosestDatesCommand()
        {
            ExecuteAction(async () =>
            {
                // The fetch happens before the clear, so the old dates stay visible until the new
                // ones arrive.
                var closestDates = await DependencyService.Get<IProblemRequestWebWork>().getClosestDates();
                ClosestDates.Clear();

                closestDates.ForEach(x => {
                    ClosestDates.Add(x);
                });

                OnPropertyChanged(nameof(ClosestDates));
            });
        }

        void ExecuteLoadDesiredHoursCommand()
        {
            ExecuteAction(async () =>
            {
                // Reads SelectedDate when the action runs. The setter starts a new load on each
                // change, so several loads can overlap.
                var hours = await DataStore.GetDesiredHoursAsync(SelectedDate);
                DesiredHours.Clear();

                hours.ForEach(x => {
                    DesiredHours.Add(x);
                });
            });
        }

        void ExecuteLoadFloorsCommand()
        {
            ExecuteAction(async () =>
            {
                // Needs both a porch and a realty because the lookup is keyed by the realty id and
                // the porch id.
                if (SelectedPorch == null)
                {
                    return;
                }

                if (Realty == null)
                {
                    return;
                }

                var floors = await DependencyService
                    .Get<IProblemRequestWebWork>()
                    .GetFloorsByRealtyAndPorchIdAsync(Realty.Id, SelectedPorch.Id);

                Floors.Clear();
                OnPropertyChanged(nameof(Floors));

                floors.ForEach(x => {
                    Floors.Add(x);
                });

                OnPropertyChanged(nameof(Floors));

                // Exactly one floor is selected for the user. With zero or several floors,
                // SelectedFloor is left unchanged.
                if (Floors.Count == 1)
                {
                    SelectedFloor = Floors.First();
                }
            });
        }

        void ExecuteLoadPorchesCommand()
        {
            ExecuteAction(async () =>
            {
                if (Realty == null)
                {
                    return;
                }

                var porches = await DependencyService
                    .Get<IProblemRequestWebWork>()
                    .GetPorchesByRealtyAsync(Realty.Id);

                Porches.Clear();
                OnPropertyChanged(nameof(Porches));

                porches.ForEach(x => {
                    Porches.Add(x);
                });

                OnPropertyChanged(nameof(Porches));

                // Auto-selecting the only porch goes through the SelectedPorch setter, which in
                // turn loads that porch's floors.
                if (Porches.Count == 1)
                {
                    SelectedPorch = Porches.First();
                }
            });
        }

        /// <summary>
        /// Maps the two flags back to the request's confirmation string: CONFIRMED, NOT_CONFIRMED,
        /// or NO_DATA when neither is set. It then posts the rating. Nothing is sent while
        /// UserRating is null.
        /// </summary>
        async void ExecuteSendRatingCommand()
        {
            if (UserRating == null)
            {
                return;
            }

            if (IsCompleted)
            {
                ProblemRequest.IsConfirmedByUser = "CONFIRMED";
            }

            if (IsIncompleted)
            {
                ProblemRequest.IsConfirmedByUser = "NOT_CONFIRMED";
            }

            if (!IsIncompleted && !IsCompleted)
            {
                ProblemRequest.IsConfirmedByUser = "NO_DATA"; // отсутствуют данные
            }
                       
            // The cast is safe here because the null case returned above.
            var result = await DataStore.PostProblemRequestRating(ProblemRequest.Id, (int)UserRating,
             ProblemRequest.RatingComment, ProblemRequest.IsConfirmedByUser);

            if (!result.Success)
            {
                await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE),
                    Text.GetOrDefault(result.MessageToken, Text.Get(TT.DATA_RETRIEVING_ERROR)),
                    Text.Get(TT.CLOSE));
                return;
            }

            // On success the posted rating is stored on the request and UserRating is cleared.
            // Clearing it raises notices for RatingEditAvailable and ProblemRequest through the
            // setter.
            ProblemRequest.Rating = UserRating;
            UserRating = null;

            await Application.Current.MainPage.DisplayAlert(Text.Get(TT.MESSAGE),
                Text.Get(TT.PROBLEM_REQUEST_RATING_SEND_SUCCESS),
                Text.Get(TT.CLOSE));
        }

        private bool _commentValidationOK = true;

        public bool CommentValidationOK
        {
            get { return _commentValidationOK; }
            set
            {
                _commentValidationOK = value;
                OnPropertyChanged(nameof(CommentValidationOK));
                OnPropertyChanged(nameof(FormValidationSuccess));
            }
        }

        /// <summary>
        /// Currently equal to CommentValidationOK. The setter ignores its value and only raises the
        /// change notice.
        /// </summary>
        public bool FormValidationSuccess
        {
            get
            {
                return CommentValidationOK;
            }
            set
            {
                OnPropertyChanged(nameof(FormValidationSuccess));
            }
        }

        private int? _userRating;

        public int? UserRating
        {
            get => _userRating;
            // Also notifies RatingEditAvailable and ProblemRequest, so bindings that read through
            // the request refresh after a rating changes.
            set
            {
                _userRating = value;
                OnPropertyChanged(nameof(UserRating));
                OnPropertyChanged(nameof(RatingEditAvailable));
                OnPropertyChanged(nameof(ProblemRequest));
            }
        }

        /// <summary>
        /// Reads ProblemRequest.RatingAvailable, the same source as RatingAvailable. Its setter
        /// only re-raises the notice.
        /// </summary>
        public bool RatingEditAvailable
        {
            get => ProblemRequest.RatingAvailable;
            set
            {
                OnPropertyChanged(nameof(RatingEditAvailable));
            }
        }

        public bool RatingAvailable
        {
            get => ProblemRequest.RatingAvailable;
            set
            {
            }
        }

        public bool isCompleted = false;

        /// <summary>
        /// IsCompleted and IsIncompleted are kept mutually exclusive. Setting this one to true
        /// clears the other, while setting it to false leaves the other alone.
        /// </summary>
        public bool IsCompleted
        {
            get => isCompleted;
            set
            {
                if (value)
                {
                    isCompleted = value;
                    IsIncompleted = false;
                }
                else
                {
                    isCompleted = value;
                }

                OnPropertyChanged(nameof(IsCompleted));
                OnPropertyChanged(nameof(IsIncompleted));
                OnPropertyChanged(nameof(RatingEditorOnlyAvailable));
                OnPropertyChanged(nameof(RatingSendingAvailable));                
            }
        }

        public bool isIncompleted = false;

        public bool IsIncompleted
        {
            get => isIncompleted;
            set
            {
                if (value)
                {
                    isIncompleted = value;
                    IsCompleted = false;
                    // Choosing "not completed" resets the rating to 0. SendRatingCommand then
                    // still has a non-null rating to post.
                    UserRating = 0;
                }
                else
                {
                    isIncompleted = value;
                }
                OnPropertyChanged(nameof(IsCompleted));
                OnPropertyChanged(nameof(IsIncompleted));
                OnPropertyChanged(nameof(RatingEditorOnlyAvailable));
                OnPropertyChanged(nameof(RatingSendingAvailable));
            }
        }

        /// <summary>
        /// Requires both that the request allows rating and that one of the two confirmation
        /// choices is made.
        /// </summary>
        public bool RatingEditorOnlyAvailable
        {
            get => RatingEditAvailable && (IsCompleted || IsIncompleted);
            set
            {
            }
        }

        public bool RatingSendingAvailable
        {
            get => IsCompleted || IsIncompleted;
            set
            {
            }
        }

        public string UserComment
        {
            get => ProblemRequest.RatingComment;
            // Stores the text directly on the request, which is what SendRatingCommand posts. It
            // also refreshes the remaining-characters counter.
            set
            {
                ProblemRequest.RatingComment = value;
                OnPropertyChanged(nameof(RatingSendingAvailable));
                OnPropertyChanged(nameof(UserCommentCharsCount));
            }
        }

        /// <summary>
        /// Remaining characters out of 300. For example, a 120-character comment gives 180. The
        /// result is 300 when there is no request or no comment, and it goes below zero for
        /// comments longer than 300.
        /// </summary>
        public int UserCommentCharsCount
        {
            get
            {
                if (ProblemRequest == null || ProblemRequest.RatingComment == null)
                {
                    return 300;
                }
                return 300 - ProblemRequest.RatingComment.Length;
            }
            set
            {

            }
        }

    }
}
