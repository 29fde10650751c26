/*
 * Starts the Xamarin.Forms app and keeps it running through theme changes, lost connectivity and
 * failed requests. The constructor loads localization and settings, registers data stores and
 * web-work services in DependencyService, installs the light theme resources and configures
 * OneSignal push, then Restart shows the first page. OnStart starts App Center analytics and crash
 * reporting, applies the stored or system theme and begins watching connectivity. Web-work classes
 * report outcomes through MessagingCenter; the handlers log them, may force a new login, and show
 * or update one modal BlockingIssuePage. Static helpers and cached commands give pages analytics,
 * themed resource names, dialing, email and popups.
 */
using System;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using dotMorten.Xamarin.Forms;
using DLToolkit.Forms.Controls;
using FFImageLoading.Forms;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.WebWork;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Auth;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.Media;
using Plugin.Permissions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Net;
using System.Linq;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Welnolin.SmartCitySpace.Models;

namespace Welnolin.SmartCitySpace {
    public partial class App : Application {
        /// <summary>
        /// Shared realty cache that Restart replaces; anyone still holding the previous instance
        /// keeps the one whose cache was dropped.
        /// </summary>
        public static RealtyManager Realties;
        /// <summary>
        /// Message name for theme changes; SetCurrentTheme sends the same literal text, so
        /// subscribers can use this constant.
        /// </summary>
        public const string ModeChanged = "ModeChanged";
        /// <summary>
        /// Static so the static helpers can reach it, but it is only assigned in the constructor;
        /// AppName returns null before that, while GetResource and GetResourceAssembly would
        /// dereference null.
        /// </summary>
        static IAppSettings appSettings;
        /// <summary>
        /// Set once a plain-exception alert is shown and cleared by WEBWORK_OK, so a burst of
        /// failures shows one alert until a request succeeds again.
        /// </summary>
        bool webWorkErrors = false;

        public App() {
            InitializeComponent();
            
            // Text.Init runs before GetCurrentCultureInfo is read below, and the settings loaded
            // here are what OnStart and RefreshUITheme read later.
            Text.Init();
            SettingsManager.LoadSettings();
            Settings.Policy.ShowLocalizationConstIfTextUnexists = true;
            // Both the default culture and the current thread's culture are set, so formatting on
            // this thread follows the selected language.
            CultureInfo.CurrentCulture = Text.GetCurrentCultureInfo();
            System.Threading.Thread.CurrentThread.CurrentCulture = Text.GetCurrentCultureInfo();

            FlowListView.Init();

            // All registrations happen before Restart creates any page, so pages and handlers
            // resolving these services through DependencyService.Get find them.
            DependencyService.Register<MockDataStore>();
            DependencyService.Register<MockPropertyDataStore>();
            DependencyService.Register<NewsMockDataStore>();
            DependencyService.Register<MockMeterDataStore>();
            DependencyService.Register<MockNotificationsDataStore>();
            DependencyService.Register<AccountsService>();
            DependencyService.Register<RealtyService>();

            // The two-type form maps each interface to its class, so Get<IPollWebWork>() returns a
            // PollWebWork.
            DependencyService.Register<IPollWebWork, PollWebWork>();
            DependencyService.Register<INotificationWebWork, NotificationWebWork>();
            DependencyService.Register<IAppealWebWork, AppealWebWork>();
            DependencyService.Register<INewsWebWork, NewsWebWork>();
            DependencyService.Register<IProblemRequestWebWork, ProblemRequestWebWork>();
            DependencyService.Register<IRealtyWebWork, RealtyWebWorkImpl>();
            DependencyService.Register<IStatusWebWork, StatusWebWork>();
            DependencyService.Register<IAccountWebWork, AccountWebWorkImpl>();
            DependencyService.Register<IUserWebWorks, UserWebWorks>();
            DependencyService.Register<ICCTVWebWork, CCTVWebWork>();
            DependencyService.Register<ICellPhoneWebWork, CellPhoneWebWork>();
            DependencyService.Register<IPaymentWebWork, PaymentWebWork>();
            DependencyService.Register<IMeterHistoryWebWork, MeterHistoryWebWork>();
            DependencyService.Register<IAuthWebWork, AuthWebWorkImpl>();
            DependencyService.Register<IMediaWebWork, MediaWebWork>();
            DependencyService.Register<IMarketPlaceWebWork, MarketPlaceWebWorkImpl>();
            DependencyService.Register<IAdvancedPaymentWebWork, AdvancedPaymentWebWork>();
            DependencyService.Register<IOrganizationSettingsWebWork, OrganizationSettingsWebWork>();

            SetupEvents();
            // Resolved after the registrations; the light dictionary goes straight into
            // application resources so pages have styles before OnStart picks the real theme.
            appSettings = DependencyService.Get<IAppSettings>();
            
            Application.Current.Resources.Add(appSettings.GetAppSettings().ResourceDictionaries[Applied.Theme.Light]);
            // Recording Light here makes SetCurrentTheme return early if OnStart also resolves
            // Light, leaving the resources untouched.
            AppTheme = Applied.Theme.Light;

            // On Android the window resizes when the soft keyboard opens, keeping focused inputs
            // visible; other platforms ignore this setting.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.UseWindowSoftInputModeAdjust(Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);

            // Verbose log output, no visual alerts from the push library.
            OneSignal.Current.SetLogLevel(LOG_LEVEL.VERBOSE, LOG_LEVEL.NONE);
            // The automatic permission prompt and in-app launch URL are off, and pushes that
            // arrive while the app is in front still appear as notifications.
            OneSignal.Current.StartInit(appSettings.GetAppSettings().OneSignalAppID)
            .Settings(new Dictionary<string, bool>(){
                {"kOSSettingsKeyAutoPrompt", false},
                {"kOSSettingsKeyInAppLaunchURL", false}
            })
            .InFocusDisplaying(OSInFocusDisplayOption.Notification)
            .EndInit();
            OneSignal.Current.RegisterForPushNotifications();

            // Runs last, so the first page is created only after services, theme and push are
            // configured.
            Restart();
        }

        /// <summary>
        /// Replaces the whole app state: the null-conditional call skips the drop on first launch,
        /// a fresh RealtyManager is made, and a new StarterPage replaces MainPage with all its
        /// navigation.
        /// </summary>
        public static void Restart() {
            Realties?.DropCache();
            Realties = new RealtyManager();
            Application.Current.MainPage = new StarterPage();
        }

        /// <summary>
        /// Thin wrapper so pages can log an App Center event without referencing Analytics.
        /// </summary>
        public static void RegisterEvent(string message) {
            Analytics.TrackEvent(message);
        }

        /// <summary>
        /// Sends a handled exception to App Center Crashes; the overload below adds string
        /// properties.
        /// </summary>
        public static void RegisterException(Exception exception) {
            Crashes.TrackError(exception);
        }
        public static void RegisterException(Exception exception, IDictionary<string, string> properties) {
            Crashes.TrackError(exception, properties);
        }


        /// <summary>
        /// App Center needs the token from appSettings, which the constructor has set by now.
        /// </summary>
        protected override void OnStart()
        {
            AppCenter.LogLevel = Microsoft.AppCenter.LogLevel.Verbose;
            AppCenter.Start(appSettings.GetAppSettings().AppCenterAnalyticsToken,
                  typeof(Analytics), typeof(Crashes));

            RefreshUITheme();
            // The event only fires on changes, so the current status is processed once right away
            // as well.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            ProcessNetworkStatus(Connectivity.NetworkAccess);

            // Push subscription follows the stored user preference on every start.
            var notificationStatus = SettingsManager.UserSettings.PushNotificationsActive;
            OneSignal.Current.SetSubscription(notificationStatus);
        }

        /// <summary>
        /// A null setting means the OS theme. A stored name that is not a Theme member makes
        /// Enum.Parse throw, leaving Auto; Auto is then resolved to the OS theme. Example: "Dark"
        /// gives Theme.Dark.
        /// </summary>
        public void RefreshUITheme()
        {
            if (SettingsManager.UserSettings.Theme != null)
            {
                var theme = Applied.Theme.Auto;
                try
                {
                    theme = (Theme)Enum.Parse(typeof(Applied.Theme), SettingsManager.UserSettings.Theme);
                }
                catch (Exception)
                {

                }
                if (theme == Applied.Theme.Auto)
                {
                    theme = DependencyService.Get<IEnvironment>().GetOperatingSystemTheme();
                }
                SetCurrentTheme(theme);
            } else {
                var theme = DependencyService.Get<IEnvironment>().GetOperatingSystemTheme();
                SetCurrentTheme(theme);
            }
        }

        /// <summary>
        /// Does nothing if the theme is already applied or has no dictionary in the app settings.
        /// </summary>
        private void SetCurrentTheme(Theme theme)
        {
            if (AppTheme == theme)
            {
                return;
            }
            var dictionaries = appSettings.GetAppSettings().ResourceDictionaries;
            if (dictionaries.ContainsKey(theme))
            {
                AppTheme = theme;
                // Subscribers receive the new theme as payload; the event is also logged with its
                // name.
                MessagingCenter.Send(this, "ModeChanged", theme);
                Analytics.TrackEvent("Theme", new Dictionary<string, string>()
                {
                    {
                        "Mode",
                        theme.ToString()
                    }
                });

                // Keys already at top level are overwritten in place, because local entries are
                // found before merged ones; keys only in the new theme are not added here.
                foreach (var key in dictionaries[theme].Keys)
                {
                    if (Application.Current.Resources.ContainsKey(key))
                    {
                        Application.Current.Resources[key] = dictionaries[theme][key];
                    }
                }
                // Clearing first leaves exactly one merged dictionary, the new theme's, rather
                // than stacking themes.
                Application.Current.Resources.MergedDictionaries.Clear();
                Application.Current.Resources.MergedDictionaries.Add(dictionaries[theme]);
            }
        }

        /// <summary>
        /// Null-conditional chain gives null before settings are resolved.
        /// </summary>
        public static string AppName => appSettings?.GetAppSettings()?.AppName;

        public static bool IsUserLoggedIn => AccountManager.IsAuthorized;

        private void Connectivity_ConnectivityChanged(object sender, Xamarin.Essentials.ConnectivityChangedEventArgs e) {
            ProcessNetworkStatus(e.NetworkAccess);
        }

        public static Applied.Theme AppTheme { get; set; }

        /// <summary>
        /// Builds an embedded-resource name. Example: assembly name "App", theme Dark, name
        /// "home.png" gives "App.Assets.MenuIcons.Dark.home.png".
        /// </summary>
        public static string GetResource(string name, string theme = null)
        {
            if (theme == null)
            {
                theme = AppTheme.ToString();
            }
            return appSettings.GetAppSettings().AssemblyName + ".Assets.MenuIcons." + theme + "." + name;
        }

        public static string GetResourceAssembly()
        {
            return appSettings.GetAppSettings().AssemblyFullName;
        }


        /// <summary>
        /// None and Unknown count as offline; any other access level, including local or limited,
        /// counts as connected.
        /// </summary>
        void ProcessNetworkStatus(NetworkAccess networkAccess) {
            if (networkAccess == NetworkAccess.None || networkAccess == NetworkAccess.Unknown) {
                ShowBlockerWithMessage("Нет подключения к интернету");
            } else {
                // Coming back online closes the blocker if it is the top modal and refreshes the
                // top page when it supports refreshing; the pop is not awaited.
                if (Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() is BlockingIssuePage) {
                    Shell.Current.Navigation.PopModalAsync();
                }
                var page = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
                if (page is IRefreshableView refreshableView) {
                    refreshableView.Refresh();
                }
            }
        }


        protected override void OnSleep() {
        }

        protected override void OnResume() {
        }

        private void SetupEvents() {
            // Handles WebWorkException payloads; MessagingCenter matches on sender type, name and
            // argument type, so the plain-Exception subscription below does not also receive
            // these.
            MessagingCenter.Subscribe<WebWorkBase, WebWorkException>(this, "WEBWORK_EXCEPTION", async (sender, arg) => {
                Crashes.TrackError(arg);

                // A 403 marks the session expired and forces the login page.
                if (arg.HttpResponseMessage.StatusCode == System.Net.HttpStatusCode.Forbidden) {
                    var response = arg.HttpResponseMessage;
                    Analytics.TrackEvent(@"Token expired or removed", new Dictionary<string, string> {
                        {"StatusCode",response.StatusCode.ToString () },
                        {"Content",response.Content.ToString () },
                        {"ReasonPhrase",response.ReasonPhrase.ToString () }
                        });
                    AccountManager.ExpiredAuth();
                    await AccountManager.ForceLoginPage(null, null);
                }

                // This check runs after the 403 branch, so a 403 also falls into the else and is
                // logged as "Bad Response". 500 and 502 show the server-problem blocker with the
                // status code.
                if (arg.HttpResponseMessage.StatusCode == System.Net.HttpStatusCode.BadGateway
                    || arg.HttpResponseMessage.StatusCode == System.Net.HttpStatusCode.InternalServerError) {
                    var response = arg.HttpResponseMessage;
                    Analytics.TrackEvent(@"Server error", new Dictionary<string, string> {
                        {"StatusCode",response.StatusCode.ToString () } ,
                        {"Content",response.Content.ToString () },
                        {"ReasonPhrase",response.ReasonPhrase.ToString () }
                    });
                    ShowBlockerWithMessage($"Данные не получены из-за проблем на сервере. Но скоро все будет исправлено :-)  ({response.StatusCode})");
                } else {
                    var response = arg.HttpResponseMessage;
                    Analytics.TrackEvent(@"Bad Response", new Dictionary<string, string> {
                        {"StatusCode",response.StatusCode.ToString () } ,
                        {"Content",response.Content.ToString () },
                        {"ReasonPhrase",response.ReasonPhrase.ToString () }
                    });
                }
            });

            // Every exception is reported; the alert and blocker follow only when no alert has
            // been shown since the last success.
            MessagingCenter.Subscribe<WebWorkBase, Exception>(this, "WEBWORK_EXCEPTION", async (sender, arg) => {
                Crashes.TrackError(arg);
                if (!webWorkErrors) {
                    lock (this) {
                        webWorkErrors = true;
                    }

                    await Application.Current.MainPage.DisplayAlert("Ошибка при получении данных", "Данные не получены, ошибка " + arg.GetType().Name, "OK");
                    // The blocker appears only when the device reports internet access. Example:
                    // NameResolutionFailure shows the "connected but not working" text, Timeout
                    // the default server text.
                    if (arg is WebException && Connectivity.NetworkAccess == NetworkAccess.Internet) {
                        WebException wex = arg as WebException;
                        switch (wex.Status) {
                            case WebExceptionStatus.ConnectFailure:
                                ShowBlockerWithMessage($"Данные не получены. Возможно, интернет подключен, но не работает. ({wex.Status})");
                                break;
                            case WebExceptionStatus.ConnectionClosed:
                                ShowBlockerWithMessage($"Данные не получены. Возможно, соединение было прервано. ({wex.Status})");
                                break;
                            case WebExceptionStatus.NameResolutionFailure:
                                ShowBlockerWithMessage($"Данные не получены. Возможно, интернет подключен, но не работает. ({wex.Status})");
                                break;
                            default:
                                ShowBlockerWithMessage($"Данные не получены из-за проблем на сервере. Но скоро все будет исправлено :-)  ({wex.Status})");
                                break;
                        }
                    }
                }
            });

            // A successful request re-enables error alerts and then fetches status data.
            MessagingCenter.Subscribe<WebWorkBase>(this, "WEBWORK_OK", async (sender) => {
                lock (this) {
                    webWorkErrors = false;
                }
                await DependencyService.Get<IStatusWebWork>().GetStatusDataAsync();
            });

            // Maintenance text from a StatusWebWork is shown in the blocker.
            MessagingCenter.Subscribe<StatusWebWork, string>(this, "WEBWORK_MAINTENANCE", async (sender, message) => {
                ShowBlockerWithMessage(message);
            });


        }

        /// <summary>
        /// Reuses an existing top blocker by swapping its text instead of stacking another one; the
        /// push is not awaited.
        /// </summary>
        private void ShowBlockerWithMessage(string message) {
            if (Shell.Current == null) {
                return;
            }
            var topModal = Shell.Current.Navigation.ModalStack.LastOrDefault();
            if (topModal is BlockingIssuePage issuePage) {
                issuePage.Message = message;
            } else {
                Shell.Current.Navigation.PushModalAsync(new BlockingIssuePage() {
                    Message = message
                });
            }
        }

        /// <summary>
        /// Resets navigation without animation: pops to root, removes every modal, then pushes the
        /// given page as the only modal.
        /// </summary>
        public static async Task ForcePage(Page pagetoShow) {
            await Application.Current.MainPage.Navigation.PopToRootAsync(false);

            bool isFound = false;
            while (Application.Current.MainPage.Navigation.ModalStack.Count > 0) {
                await Application.Current.MainPage.Navigation.PopModalAsync(false);
            }

            if (!isFound) {
                await Application.Current.MainPage.Navigation.PushModalAsync(pagetoShow, false);
            }
        }

        /// <summary>
        /// Each command is created on first read and cached, so bindings share one instance.
        /// </summary>
        ICommand _showPopupMessageCommand;
        public ICommand ShowPopupMessageCommand {
            get {
                // The parameter is a localization key; a non-empty custom translation overrides
                // the built-in text, and empty keys or empty results show nothing.
                _showPopupMessageCommand = _showPopupMessageCommand ?? new Command(async param => {
                    if (string.IsNullOrWhiteSpace(param as string)) {
                        return;
                    }
                    string message = Text.Get((string)param, Lan.CURRENT);
                    if (appSettings.GetAppSettings().CustomLocalization != null) {
                        string cMessage = appSettings.GetAppSettings().CustomLocalization.GetText((string)param, Text.Locale.ToString());
                        if (!string.IsNullOrWhiteSpace(cMessage)) {
                            message = cMessage;
                        }
                    }
                    if (string.IsNullOrWhiteSpace(message)) {
                        return;
                    }

                    await Application.Current.MainPage.DisplayAlert("", message, Text.Get(TT.OK, Lan.CURRENT));
                });
                return _showPopupMessageCommand;
            }
        }

        ICommand _openDialerCommand;
        public ICommand OpenDialerCommand {
            get {
                // Dialing is done by an extension on the raw parameter; the event logs null as the
                // number when the parameter is not a string.
                _openDialerCommand = _openDialerCommand ?? new Command(async param => {
                    param.DialNumberFromCommandParameter();
                    Analytics.TrackEvent("OpenDialer", new Dictionary<string, string>() {
                        {
                            "Number",
                            param as string
                        }
                    });
                });
                return _openDialerCommand;
            }
        }

        ICommand _sendEmailCommand;
        public ICommand SendEmailCommand {
            get {
                // Opens an email with a subject that includes the organization name, empty body
                // and the parameter as recipient.
                _sendEmailCommand = _sendEmailCommand ?? new Command(async param => {
                    string organizationName = appSettings.GetAppSettings().OrganizationName;
                    await XFExtentions.SendEmail($"Вопрос по мобильному приложению {organizationName}", "", new List<string>() { param as string });
                    Analytics.TrackEvent("SendEmail", new Dictionary<string, string>() {
                        {
                            "Email",
                            param as string
                        }
                    });
                });
                return _sendEmailCommand;
            }
        }

        ICommand _closeThisModalCommand;
        public ICommand CloseThisModalCommand {
            get {
                // Pops the top modal of MainPage with animation; the parameter is ignored.
                _closeThisModalCommand = _closeThisModalCommand ?? new Command(async param => {
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                });
                return _closeThisModalCommand;
            }
        }

    }
}
