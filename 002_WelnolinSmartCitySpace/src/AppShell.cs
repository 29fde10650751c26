using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.Views;
using Welnolin.SmartCitySpace.Views.RealtyView;
using Welnolin.SmartCitySpace.WebWork;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace
{
    /// <summary>
    /// The app's shell: the tab bar "app" with the home ("realty/main") and notifications
    /// ("common/notifications") tabs first, then realties and settings; the pages opened by
    /// address from notifications and realty cards are global routes.
    /// </summary>
    public class AppShell : Shell
    {
        /// <summary>
        /// The realty list and the selected realty shared by the pages of this shell. A plain
        /// RealtyViewModel: the other realty view models read theirs back from here.
        /// </summary>
        public RealtyViewModel PropertyObjectsViewModel { get; } = new RealtyViewModel();

        public bool RealtyRefreshRequired { get; set; }

        /// <summary>
        /// Read by the Android shell renderer for the second (notifications) tab.
        /// </summary>
        public static bool IsNotificationsAccent { get; set; }
        public static string NotificationsTitle { get; set; }

        public AppShell()
        {
            NotificationsTitle = TT.MENU_NOTIFICATION.Text();

            Items.Add(new TabBar
            {
                Route = "app",
                Items =
                {
                    new Tab { Route = "realty", Title = TT.MENU_MAIN.Text(), Items = { new ShellContent { Route = "main", ContentTemplate = new DataTemplate(typeof(LiMainPage)) } } },
                    new Tab { Route = "common", Title = TT.MENU_NOTIFICATION.Text(), Items = { new ShellContent { Route = "notifications", ContentTemplate = new DataTemplate(typeof(NotificationsListPage)) } } },
                    new ShellContent { Title = TT.MENU_REALTIES.Text(), ContentTemplate = new DataTemplate(typeof(RealtyListPage)) },
                    new ShellContent { Title = TT.MENU_SETTINGS.Text(), ContentTemplate = new DataTemplate(typeof(SettingsPage)) },
                }
            });

            Routing.RegisterRoute("accountview", typeof(BillsPaymentsPage));
            Routing.RegisterRoute("appealview", typeof(AppealViewPage));
            Routing.RegisterRoute("problemrequestview", typeof(ProblemRequestViewPage));
            Routing.RegisterRoute("pollview", typeof(PollOpenerPage));

            MessagingCenter.Subscribe<Shell>(this, MessageIds.NOTIFICATION_REFRESH, async (sender) =>
            {
                var unread = await DependencyService.Get<INotificationWebWork>().getUnreadNotificationsNumber();
                IsNotificationsAccent = unread > 0;
                NotificationsTitle = unread > 0 ? $"{TT.MENU_NOTIFICATION.Text()} ({unread})" : TT.MENU_NOTIFICATION.Text();
                // the bottom bar's renderer reads them when the shell's appearance is applied again
                ((IShellController)this).AppearanceChanged(this, true);
            });
        }

        /// <summary>
        /// Restores the stored session; when still not signed in, opens the login page.
        /// </summary>
        public static async Task RestoreAuth()
        {
            await AccountManager.RestoreAuth();
            if (!AccountManager.IsAuthorized)
                await AccountManager.ForceLoginPage();
        }

        public async Task AuthCheck()
        {
            if (!AccountManager.IsAuthorized)
                await RestoreAuth();
        }
    }
}
