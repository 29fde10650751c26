/*
 * Backs a settings screen. It loads the current user's info and notification settings through
 * IUserWebWorks and keeps an edited e-mail apart from the stored one. From that it works out
 * whether the e-mail confirmation action is offered. Theme and push-notification choices are
 * written to SettingsManager.UserSettings and saved as soon as they change. The commands handle
 * sign-out after a prompt, reloading user info, sending an e-mail confirmation, saving user info
 * together with all notification settings, and saving one notification setting. The setters of
 * EmailNew, EmailValid and EmailConfirmationRequested raise change notifications for the derived
 * EmailChanged and EmailConfirmationActive.
 */
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Auth.v1;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using System.Windows.Input;
using Xamarin.Forms;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.WebWork.Raw;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// Edited e-mail; it is compared against UserInfo.Email and is not written into UserInfo
        /// until a save or a confirmation request.
        /// </summary>
        private string emailNew;
        private bool emailConfirmationRequested;
        public bool emailValid;
        private bool _pinCodeActive;
        private ThemeModel selectedTheme;


        #endregion Fields

        #region Properties

        public UserInfo UserInfo { get; set; }

        /// <summary>
        /// Selecting a theme persists its name and refreshes the UI theme, but only on a real
        /// switch between two themes.
        /// </summary>
        public ThemeModel SelectedTheme
        {
            get
            {
                return selectedTheme;
            }
            set
            {
                // This is true only when both the old and new themes are non-null and differ. The
                // constructor's first assignment finds selectedTheme still null, so it saves the
                // setting without calling RefreshUITheme; a later pick from Light to Dark gives
                // true and refreshes.
                bool valueChanged = value != null && selectedTheme != null && selectedTheme != value;
                selectedTheme = value;
                OnPropertyChanged(nameof(SelectedTheme));
                if (value != null)
                {
                    // The enum name is stored as a string; the constructor finds the saved theme
                    // by comparing against the same ToString form.
                    SettingsManager.UserSettings.Theme = value.Theme.ToString();
                    SettingsManager.SaveSettings(true);

                    if (valueChanged)
                    {
                        ((App)Application.Current).RefreshUITheme();
                    }
                }
            }
        }

        public string EmailNew
        {
            get
            {
                return emailNew;
            }
            set
            {
                if (emailNew != value)
                {
                    emailNew = value;
                    OnPropertyChanged(nameof(EmailNew));

                    // The EmailChanged setter ignores the assigned value; this assignment only
                    // raises notifications for EmailChanged and EmailConfirmationActive.
                    EmailChanged = true;
                }
            }
        }

        public bool EmailChanged
        {
            get
            {
                // No user info loaded yet counts as unchanged.
                if (UserInfo == null) return false;

                // For example, a stored "a@x" and an edited "b@x" give true; after a load sets
                // both to the same value, this gives false.
                return UserInfo.Email != emailNew;
            }
            set
            {
                OnPropertyChanged(nameof(EmailChanged));
                OnPropertyChanged(nameof(EmailConfirmationActive));
            }
        }

        public bool EmailConfirmationRequested
        {
            get
            {
                return emailConfirmationRequested;
            }
            set
            {
                emailConfirmationRequested = value;
                OnPropertyChanged(nameof(EmailConfirmationRequested));
                OnPropertyChanged(nameof(EmailConfirmationActive));
            }
        }

        /// <summary>
        /// For a non-empty edited e-mail, the result is true when the e-mail is valid and either
        /// differs from the stored one or the stored one is unconfirmed. For example, a valid,
        /// unchanged and confirmed e-mail gives false, while the same e-mail unconfirmed gives
        /// true.
        /// </summary>
        public bool EmailConfirmationActive
        {
            get
            {
                if (!string.IsNullOrEmpty(EmailNew))
                {
                    if (EmailValid && EmailChanged) return true;
                    // A missing UserInfo is treated as unconfirmed.
                    bool isEmailConfirmed = UserInfo?.IsEmailConfirmed ?? false;
                    if (EmailValid && !isEmailConfirmed) return true;
                    if (EmailValid && EmailChanged && !EmailConfirmationRequested) return true;
                } else
                {
                    return false;
                }

                return false;
            }
            // The assigned value is ignored; assigning only re-raises the notification.
            set
            {
                OnPropertyChanged(nameof(EmailConfirmationActive));
            }
        }

        public bool EmailValid
        {
            get
            {
                return emailValid;
            }
            set
            {
                // Notifications fire only on an actual change, so repeated validation results do
                // not re-evaluate bindings.
                if (emailValid != value)
                {
                    emailValid = value;
                    OnPropertyChanged(nameof(EmailValid));
                    OnPropertyChanged(nameof(EmailConfirmationActive));
                }
            }
        }

        /// <summary>
        /// No backing field: the value lives in SettingsManager.UserSettings and each set saves it.
        /// </summary>
        public bool PushNotificationsActive
        {
            get
            {
                return SettingsManager.UserSettings.PushNotificationsActive;
            }
            set
            {
                SettingsManager.UserSettings.PushNotificationsActive = value;
                SettingsManager.SaveSettings(true);
                OnPropertyChanged(nameof(PushNotificationsActive));
            }
        }

        

        /// <summary>
        /// Initialized from SettingsManager in the constructor; the setter updates only the backing
        /// field and raises the notification.
        /// </summary>
        public bool PinCodeActive
        {
            get
            {
                return _pinCodeActive;
            }
            set
            {
                _pinCodeActive = value; OnPropertyChanged(nameof(PinCodeActive));
            }
        }
        public ObservableCollection<NotificationSetting> NotificationSettings { get; set; } = new ObservableCollection<NotificationSetting>();
        public ObservableCollection<ThemeModel> Themes { get; set; } = new ObservableCollection<ThemeModel>();
        #endregion Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsViewModel"/> class.
        /// </summary>
        public SettingsViewModel()
        {
            // Validation stays hidden until LoadCommand has filled the e-mail field; Load does not
            // turn it on.
            IsShowValidation = false;

            SignoutCommand = new Command(async () =>
            {
                // DisplayAlert with two buttons returns true only when the YES button is chosen.
                if (await Shell.Current.DisplayAlert(
                        Text.Get(TT.WARNING, Lan.CURRENT),
                        Text.Get(TT.SIGNOUT_CONFIRM, Lan.CURRENT),
                        Text.Get(TT.YES, Lan.CURRENT),
                        Text.Get(TT.NO, Lan.CURRENT)
                    ) == true)
                {
                    await AccountManager.SignOut(null, null);
                }
            });

            LoadCommand = new Command(() => {

                ExecuteAction(async () =>
                {
                    // UserInfo is assigned before EmailNew so that the EmailChanged notification
                    // raised by the EmailNew setter compares against the fresh info.
                    UserInfo = await DependencyService.Get<IUserWebWorks>()
                    .GetCurrentUserInfo();

                    EmailNew = UserInfo?.Email;

                    // UserInfo is an auto-property with no notification of its own, so it is
                    // raised here.
                    OnPropertyChanged(nameof(UserInfo));
                    IsShowValidation = true;
                }, showLoader: false);

            });

            SendEmailConfirmationCommand = new Command(() => {
                ExecuteAction(async () =>
                {
                    // An empty e-mail skips this check; a non-empty invalid one shows a warning
                    // and stops before the confirmation prompt.
                    if (!string.IsNullOrEmpty(EmailNew) && !EmailValid)
                    {
                        await Shell.Current.DisplayAlert(
                            Text.Get(TT.WARNING, Lan.CURRENT),
                            Text.Get(TT.EMAIL_VALIDATION_MESSAGE, Lan.CURRENT),
                            Text.Get(TT.OK, Lan.CURRENT)
                        );
                        return;
                    }

                    bool answer = await Shell.Current.DisplayAlert(
                            Text.Get(TT.WARNING, Lan.CURRENT),
                            Text.Get(TT.EMAIL_CHANGE_CONFIRM, Lan.CURRENT),
                            Text.Get(TT.YES, Lan.CURRENT),
                            Text.Get(TT.NO, Lan.CURRENT)
                        );
                    if (answer == true)
                    {
                        // The local copy is updated and marked unconfirmed before the request, so
                        // the bound UI shows the new address even if the call fails.
                        UserInfo.Email = EmailNew;
                        UserInfo.IsEmailConfirmed = false;
                        OnPropertyChanged(nameof(UserInfo));

                        var r = await DependencyService.Get<IUserWebWorks>()
                            .SendEmailConfirmation(UserInfo);

                        // The flag is set whatever the result in r; ShowAlert then reports that
                        // result.
                        EmailConfirmationRequested = true;
                        await ShowAlert(r);

                    }

                });
            });

            SaveCommand = new Command(() =>
            {
                ExecuteAction(async () =>
                {
                    if (!string.IsNullOrEmpty(EmailNew) && !EmailValid)
                    {
                        await Shell.Current.DisplayAlert(
                            Text.Get(TT.WARNING, Lan.CURRENT),
                            Text.Get(TT.EMAIL_VALIDATION_MESSAGE, Lan.CURRENT),
                            Text.Get(TT.OK, Lan.CURRENT)
                        );
                        return;
                    }

                    // The edited e-mail is copied into UserInfo only after validation passes.
                    UserInfo.Email = EmailNew;
                    var r = await DependencyService.Get<IUserWebWorks>()
                        .SaveUserInfo(UserInfo);
                    
                    await ShowAlert(r);

                });


                // This is a separate action, so the return above leaves only the first action.
                // Notification settings are still sent when the e-mail is invalid.
                ExecuteAction(async () =>
                {
                    var res = await DependencyService.Get<IUserWebWorks>()
                        .SaveUserNotificationSettings(NotificationSettings.ToList());
                });
            });

            // The command parameter must be a NotificationSetting; the cast throws on any other
            // type.
            SaveNotificationSettingCommand = new Command(x =>
            {
                ExecuteAction(async () =>
                {
                    var res = await DependencyService.Get<IUserWebWorks>()
                        .SaveUserNotificationSetting((NotificationSetting)x);
                });
            });

            PinCodeActive = SettingsManager.UserSettings.PinCodeActive;

            // Three fixed choices, in the order Auto, Light, Dark.
            Themes.Add( new ThemeModel() { Theme = Applied.Theme.Auto});
            Themes.Add( new ThemeModel() { Theme = Applied.Theme.Light});
            Themes.Add( new ThemeModel() { Theme = Applied.Theme.Dark});
            OnPropertyChanged(nameof(Themes));

            // If no name matches the stored string, FirstOrDefault yields null. The setter then
            // stores null and skips saving.
            SelectedTheme = Themes.FirstOrDefault(x => x.Theme.ToString() == SettingsManager.UserSettings.Theme);

            OnPropertyChanged(nameof(SelectedTheme));

            var appName = AppInfo.Name;
            var appId = AppInfo.PackageName;
            var appVersion = AppInfo.VersionString;
            var appBuild = AppInfo.BuildString;
            // Only the version and build strings are shown, for example "1.2" and "34" give "…1.2
            // (34)".
            AppVersion = "Версия приложения:" + appVersion + " (" + appBuild + ")";


        }

        /// <summary>
        /// Refreshes user info and notification settings in two separate ExecuteAction calls.
        /// Unlike LoadCommand, it leaves IsShowValidation as it is.
        /// </summary>
        internal void Load()
        {
            ExecuteAction(async () =>
            {
                UserInfo = await DependencyService.Get<IUserWebWorks>()
                .GetCurrentUserInfo();

                EmailNew = UserInfo?.Email;

                OnPropertyChanged(nameof(UserInfo));
                // EmailConfirmationActive depends on UserInfo.IsEmailConfirmed, which no setter
                // above reports, so it is raised explicitly.
                OnPropertyChanged(nameof(EmailConfirmationActive));
            }, showLoader: false);

            ExecuteAction(async () =>
            {

                var notificationSettings = await DependencyService.Get<IUserWebWorks>()
                .GetUserNotificationSettings();

                // The existing collection instance is filled, so bindings to NotificationSettings
                // keep working.
                NotificationSettings.AddAll(notificationSettings, true);

                OnPropertyChanged(nameof(NotificationSettings));
            }, showLoader: false);
        }

        public string AppVersion { get; private set; }
        #region Commands
        public ICommand SendEmailConfirmationCommand { get; }
        public ICommand SignoutCommand { get; }
        public ICommand LoadCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand SaveNotificationSettingCommand { get; internal set; }
        #endregion Commands
    }

    /// <summary>
    /// Pairs a theme value with its localized display name for the picker.
    /// </summary>
    public class ThemeModel
    {
        public Applied.Theme Theme { get; set; }
        public string ThemeDisplayName 
        {
            get
            {
                // Any theme value not listed falls back to the Auto text.
                TT tt = TT.EMPTY;

                switch (Theme)
                {
                    case Applied.Theme.Light:
                        tt = TT.THEME_LIGHT;
                        break;
                    case Applied.Theme.Dark:
                        tt = TT.THEME_DARK;
                        break;
                    case Applied.Theme.Auto:
                        tt = TT.THEME_AUTO;
                        break;
                    default:
                        tt = TT.THEME_AUTO;
                        break;
                }

                return Text.Get(tt, Lan.CURRENT);
            }
        }
    }

}
