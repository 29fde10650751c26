/*
 * Main page that links sidebar buttons and MessagingCenter messages to account opening, account
 * switching, survey modals, password recovery and smart app launching. The constructor reads the
 * cached ignored-survey list and then subscribes handlers. After that, most work arrives as
 * messages whose sender type is IAuthActions. MenuSwitchAccount records whether the last opened
 * account was a demo, and the close-news handler reads that flag together with the survey cache to
 * choose between showing a survey modal and switching account. Several routes end by sending
 * switch or close-login messages, which other subscribers pick up to continue the flow.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Auth;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.Views.Auth;
using Welnolin.SmartCitySpace.Connectors.Mobile;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using Welnolin.SmartCitySpace.Controls;
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.Settings;
using System.Net.Http;
using System.Net.Http.Headers;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Services.Translations;
using Welnolin.SmartCitySpace.Views.Profile;
using Welnolin.SmartCitySpace.Services.SmartApps;
using Welnolin.SmartCitySpace.Utils;
using Welnolin.SmartCitySpace.Models.Common;
using Welnolin.SmartCitySpace.Services.SmartApps.Class;
using Welnolin.Services.Backup;
using Welnolin.SmartCitySpace.Services.Authentication;
using Welnolin.SmartCitySpace.Services.Authentication.Class;
using Welnolin.SmartCitySpace.SmartAppsManager;
using Welnolin.SmartCitySpace.Services.Utils;
using Welnolin.SmartCitySpace.Services.Utils.Abstractions;
using Welnolin.SmartCitySpace.Services.Notifications;
using System.Threading.Tasks.Dataflow;
using Welnolin.SmartCitySpace.Services.WelnolinAppServices;
using Welnolin.SmartCitySpace.Services.WelnolinAppServices.Abstractions;
using Welnolin.SmartCitySpace.Services.ConnectedResources.Theme;
using Plugin.Fingerprint.Abstractions;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiMainPageOld : ContentPage, IRefreshableView
    {
        bool mainMenuViewModelIsLoaded = false;
        /// <summary>
        /// Ignored-survey list loaded once in the constructor. A null value means nothing was read,
        /// and only then are first-survey prompts considered after news closes or after an account
        /// switch.
        /// </summary>
        List<string> surveysCachedData = null;
        /// <summary>
        /// Set by MenuSwitchAccount for the account just opened. A demo account makes the
        /// close-news handler skip the survey check and switch to the default identity level
        /// account.
        /// </summary>
        bool lastAccountIsDemo = false;


        public LiMainPageOld()
        {
            InitializeComponent();

            // Read before any subscription so the message handlers below already see the cached
            // value.
            surveysCachedData = DataAccess.ReadObject<List<string>>(Settings.BlobCache.UserSurveysIgnoreStore);


            // Sidebar events are routed to this page's handlers. DemoButtonClicked and
            // MenuLoginButtonClicked each have two overloads, and the event's delegate type
            // decides which overload binds.
            LiMenu.Sidebar.CancelLoginButtonClicked += MenuCancelLoginButtonClicked;
            LiMenu.Sidebar.LoginButtonClicked += MenuLoginButtonClicked;
            LiMenu.Sidebar.RegisterButtonClicked += MenuRegisterButtonClicked;
            LiMenu.Sidebar.DemoButtonClicked += DemoButtonClicked;
            LiMenu.Sidebar.RequestPasswordButtonClicked += MenuRequestPasswordButtonClicked;


            // Local handler for the new-account button: it hides the first-access and empty-page
            // views, then shows an alert that names the current user.
            async void MyEventHandlerNewAccount(object sender, EventArgs e)
            {
                FirstAccessAndLogin.IsVisible = false;
                EmptyPage.IsVisible = false;

                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync("Evento Enviado a: "+ LiSettings.Current.GetUserName());
            }

            FirstAccessAndLogin.NewAccountButtonClicked += MyEventHandlerNewAccount;


            if (!handlersAdded)
            {
                // Each subscription filters on sender type IAuthActions and a message name, and
                // the argument type must match exactly; for example, OpenSmartApp only fires for a
                // Lisk_Apps[] argument.
                MessagingCenter.Subscribe<IAuthActions, string>(this, Constants.OpenRegister, (sender, op) => OpenRegister(op));


                MessagingCenter.Subscribe<IAuthActions, Lisk_Apps[]>(this, Constants.MessageMenuOpenSmartApp, async (sender, op) => await OpenSmartApp(op));
                MessagingCenter.Subscribe<IAuthActions>(this, Constants.MessageMenuOpenRequestPassword, async (sender) => await OpenRequestPassword());
                MessagingCenter.Subscribe<IAuthActions, string>(this, (Constants.MessageMenuOpenAccount), async (sender, op) => await MenuOpenSwitch(op));


                // Menu switch messages call MenuSwitchAccount directly, while open-switch messages
                // go through OpenSwitchAccount and its guard flag.
                MessagingCenter.Subscribe<IAuthActions, string>(this, (Constants.MessageMenuSwitchAccount), async (sender, op) => await MenuSwitchAccount(op));
                MessagingCenter.Subscribe<IAuthActions, string>(this, (Constants.MessageOpenSwitchAccount), async (sender, op) => await OpenSwitchAccount(op));


                MessagingCenter.Subscribe<IAuthActions>(this, (Constants.MessageMenuLogout), async (sender) => MenuLogout());

                if (DependencyService.Get<IFingerprint>().IsAvailableAsync().Status != TaskStatus.RanToCompletion)
                {
                    MessagingCenter.Send(this as IAuthActions, Welnolin.SmartCitySpace.SmartAppsManager.SmartAppsManager.MessageAuthenticated);
                }

                // Fires when the news modal closes. It hides the overlay, then picks the next
                // step: a non-demo account with no cached survey list consults GetFirstSurveys,
                // and any other case switches to the default identity level account.
                MessagingCenter.Subscribe<WhatsNewModalActions>(this, SharedNameSpace.ConstantsMessages.MessageCloseNews, async (sender) =>
                {
                    BackgroundDarkContainer.Opacity = 0;
                    StoriesContainer.Opacity = 0;
                    StoriesContainer.IsVisible = false;
                    if (!lastAccountIsDemo && surveysCachedData == null)
                    {
                        // A null result falls back to the default account. A tuple whose first two
                        // items are both null switches to the account in Item3; otherwise Item1
                        // and Item2 build a survey modal for that account.
                        var op = AuthenticationService.GetFirstSurveys();
                        if (op != null)
                        {
                            if (op.Item1 == null && op.Item2 == null)
                            {
                                MessagingCenter.Send(this as IAuthActions, SmartAppsManager.SmartAppsManager.MessageSwitchAccount, op.Item3.Value);
                            }
                            else
                            {
                                SurveyToIgnore survey = new SurveyToIgnore(op.Item1, op.Item2);
                                // The modal is registered under a name that combines the page type
                                // and the account id, in the form SurveyPage,Stack: followed by
                                // the id.
                                var ModalSurvey = (this as IAuthActions).DependentPageShow(new SurveyPage(survey.MosquittoUrl, survey.Topic, op.Item2, op.Item3.Value), nameof(SurveyPage) + ",Stack:" + op.Item3.Value);
                                await Navigation.PushModalAsync(ModalSurvey);
                            }
                        }
                        else
                        {
                            MessagingCenter.Send(this as IAuthActions, SmartAppsManager.SmartAppsManager.MessageSwitchAccount, AuthenticationService.GetDefaultIdentityLevelAccount().Id);
                        }
                    }
                    else
                    {
                        MessagingCenter.Send(this as IAuthActions, SmartAppsManager.SmartAppsManager.MessageSwitchAccount, AuthenticationService.GetDefaultIdentityLevelAccount().Id);
                    }
                });

            }

        }


        /// <summary>
        /// Marshals the alert onto the UI thread and returns at once without waiting for the dialog
        /// to close, so callers on any thread can use it.
        /// </summary>
        private static void ShowMessage(string title, string message, string button = "OK")
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, title, button);
            });
        }

        /// <summary>
        /// Marks the identity level whose Id equals op as selected and gives it the theme color,
        /// and clears every other level. With op null, no level matches, so all of them are
        /// cleared.
        /// </summary>
        private void UpdateLevelMenuSelection(string op = null)
        {
            var levels = AuthenticationService.GetIdentityLevel();
            foreach (var item in levels)
            {
                if (item.Id.Equals(op))
                {
                    item.Selected = true;
                    item.BackColor = (Color)Application.Current.Resources["ThemeColor"];
                }
                else
                {
                    item.Selected = false;
                    item.BackColor = Color.Transparent;
                }
            }
        }

        #region User authenticated. Operation load condition Api SmartApps.
        private bool handlersAdded = false;
        async Task UserAuthenticated()
        {
        }
        #endregion

        /// <summary>
        /// Appends the action to the top stack of the sidebar, after any children already there.
        /// </summary>
        public void InsertCustomAction(MenuAction sideBarAction)
        {
            LiMenu.TopStackMyCitySpace.Children.Add(sideBarAction);
        }

        #region Implements Interface IAuthAction.
        async Task MenuRegisterButtonClicked(object sender)
        {
            await OpenRegister();
        }

        async Task MenuRequestPasswordButtonClicked(object sender)
        {
            await OpenRequestPassword();
        }

        bool OperationMenuSwitch = true;
        /// <summary>
        /// The flag is cleared before the switch is awaited, so an open-switch message that arrives
        /// while the flag is false returns without switching.
        /// </summary>
        async Task OpenSwitchAccount(object sender)
        {
            var op = (string)sender;
            if (OperationMenuSwitch)
            {
                OperationMenuSwitch = false;
                await MenuSwitchAccount(op);
            }
        }

        private void MenuLogout()
        {
            // The returned task is discarded, so logout runs without being awaited and its
            // exceptions are not observed here.
            _ = LogOutFromIdentityLevel();
        }

        //Desde el listado del menu apuntando a un App especifica y descargando la data de esa app especifica.
        async Task OpenSmartApp(object sender)
        {
            // Only the first element is used; an empty array throws IndexOutOfRangeException.
            var app = (Lisk_Apps[])sender;
            await VerifySmartAppDone(app[0]);
        }
        #endregion

        protected override void OnAppearing()
        {
            // Each time the page appears, account access is retried with the stored user name.
            AccountsTry(LiSettings.Current.GetUserName());
        }

        /// <summary>
        /// Cancels login through OpenCancelLogin, then opens the configured demo account id.
        /// </summary>
        private async Task DemoButtonClicked(object arg)
        {
            MenuCancelLoginButtonClicked();
            await OpenAccount(ProjectSettings.DemoAccountId);
        }
        /// <summary>
        /// Hides the login and register view and retries account access with the stored user name.
        /// </summary>
        private async Task MenuLoginButtonClicked(object sender)
        {
            LoginRegister.IsVisible = false;
            AccountsTry(LiSettings.Current.GetUserName());
        }

        private async Task MenuOpenSwitch(string op)
        {
            await MenuSwitchAccount(op);
        }


        /// <summary>
        /// Opens the account built from op and always ends by sending MessageCloseLoginpage with
        /// that account's id. Demo accounts return early after the stories overlay is hidden, so no
        /// survey is offered. Other accounts may first get a survey modal when no ignored-survey
        /// list was cached.
        /// </summary>
        private async Task MenuSwitchAccount(string op)
        {

            var account = AuthenticationService.CreateLastAccount(op);
            lastAccountIsDemo = false;
            if (account.Item2)
            {
                lastAccountIsDemo = true;
                await OpenAccount(account.Item3);

                MessagingCenter.Send((this as IAuthActions), Constants.MessageCloseLoginpage, account.Item3);

                StoriesContainer.Opacity = 0;
                StoriesContainer.IsVisible = false;
                BackgroundDarkContainer.Opacity = 0;
                return;
            }
            else
            {
                await OpenAccount(account.Item3);
            }


            // Unlike the close-news handler, this path only shows a survey when both Item1 and
            // Item2 are present; otherwise it goes straight on to close the login page.
            if (surveysCachedData == null)
            {
                BackgroundDarkContainer.Opacity = 0;
                StoriesContainer.Opacity = 0;
                StoriesContainer.IsVisible = false;

                var op2 = AuthenticationService.GetFirstSurveys();
                if (op2 != null && op2.Item1 != null && op2.Item2 != null)
                {
                    SurveyToIgnore survey = new SurveyToIgnore(op2.Item1, op2.Item2);
                    var ModalSurvey = (this as IAuthActions).DependentPageShow(new SurveyPage(survey.MosquittoUrl, survey.Topic, op2.Item2, account.Item3), nameof(SurveyPage) + ",Stack:" + account.Item3);
                    await Navigation.PushModalAsync(ModalSurvey);
                }
            }

            MessagingCenter.Send(this as IAuthActions, Constants.MessageCloseLoginpage, account.Item3);
        }

        /// <summary>
        /// Passes a null sender and null args to OpenCancelLogin.
        /// </summary>
        private void MenuCancelLoginButtonClicked()
        {
            OpenCancelLogin(null, null);
        }

        private void DemoButtonClicked()
        {

            MenuCancelLoginButtonClicked();
        }

        private Task MenuLoginButtonClicked()
        {
            return null;
        }

        async Task OpenRequestPassword()
        {
            // Outside design mode, the existing MainPage value supplies the IAuthActions wrapper;
            // in the designer, a new MainPage is created instead.
            var modal = MainPage;
            if (DesignMode.IsDesignModeEnabled)
            {
                modal = new MainPage();
            }

            var RequestPasswordModal = (modal as IAuthActions).DependentPageShow(new PageAuthRequestPassword(Navigation), nameof(PageAuthRequestPassword));
            await Navigation.PushModalAsync(RequestPasswordModal);
            // The page-appear message is sent after the modal is pushed, with PageCancel as the
            // sender.
            MessagingCenter.Send(PageCancel as IAuthActions, Constants.MessagePageAppear);
        }

        #region Menu item template.
        /// <summary>
        /// Builds the sidebar item cell: an SVG icon bound to IconSource sits above a wrapping
        /// label bound to Title, inside a rounded frame, in a view 100 units high.
        /// </summary>
        DataTemplate CreateMenuItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var icon = new SvgCachedImage
                {
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.Start,
                    HeightRequest = 35,
                    WidthRequest = 35
                };
                // Binding paths resolve against each item's binding context, so menu items must
                // expose IconSource and Title for the icon and text to show.
                icon.SetBinding(CachedImage.SourceProperty, "IconSource");

                var title = new Label();
                title.SetBinding(Label.TextProperty, "Title");
                title.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                // Dynamic resources follow changes to the theme's resource at runtime, rather than
                // using a value looked up once.
                title.SetDynamicResource(StyleProperty, "PrimaryLabel");
                title.VerticalOptions = LayoutOptions.StartAndExpand;
                title.HorizontalOptions = LayoutOptions.StartAndExpand;
                title.HorizontalTextAlignment = TextAlignment.Start;
                title.LineBreakMode = LineBreakMode.WordWrap;

                var stack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness(18, 12, 18, 12),
                    Spacing = 6
                };
                stack.Children.Add(icon);
                stack.Children.Add(title);

                var frame = new Frame();
                frame.SetDynamicResource(BackgroundColorProperty, "MenuItemBackground");
                frame.CornerRadius = 5;
                frame.HasShadow = false;
                // The border uses the same resource as the background, so no separate border line
                // shows.
                frame.SetDynamicResource(Frame.BorderColorProperty, "MenuItemBackground");
                frame.Padding = new Thickness(0);
                frame.Content = stack;

                // The height request and the minimum height are both 100, so every cell keeps the
                // same fixed height.
                return new ContentView
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    MinimumHeightRequest = 100,
                    MinimumWidthRequest = 100,
                    HeightRequest = 100,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Content = frame
                };
            });
        }
        #endregion
    }
}
