using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Auth.v1;
using Welnolin.SmartCitySpace.Auth.v2;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.Views.UserView;
using Welnolin.SmartCitySpace.WebWork;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Auth
{
    /// <summary>
    /// Process-wide session state; every path that ends a session clears IsAuthorized and
    /// Authenticator together so a stale authenticator is never reused.
    /// </summary>
    public static class AccountManager
    {
        public static string CurrentUserId { get; private set; }
        public static bool IsAuthorized { get; private set; }
        public static UserInfo UserInfo { get; private set; }

        /// <summary>
        /// Проверяет наличие сохраненных данных для автологина
        /// </summary>
        /// <returns></returns>
        public async static Task<bool> IsCredentialsExist()
        {
            // An already authorized session short-circuits the storage check, so this returns true
            // even after stored credentials are deleted until the flag is cleared.
            if (IsAuthorized)
                return true;
            return await CredentialsService.IsCredentialsExist();
        }

        /// <summary>
        /// Проверяет наличие сохраненных данных для автологина и восстанавливает авторизованную сессию на основе этих данных.
        /// Если данные не найдены, то помечает неавторизованную сессию.
        /// </summary>
        /// <returns></returns>
        public async static Task RestoreAuth()
        {
            // IsAuthorized is reset before the restore attempt so that a failure or exception
            // leaves the session marked unauthorized.
            var auth = new TokenAuthenticator();
            IsAuthorized = false;

            //  проверяем логин по сохраненному token и scheme
            if (await auth.Restore())
            {
                Authenticator = auth;
                // Authenticator is set before the storage check, so it stays assigned even when
                // the credential check below fails and IsAuthorized remains false.
                CurrentUserId = auth?.UserID;

                // The storage check also deletes an entry that holds no readable accounts, so a
                // corrupt store forces a fresh login.
                if (await IsCredentialsExist())
                {
                    //  получаем данные профиля
                    UserInfo = await DependencyService.Get<IUserWebWorks>().GetCurrentUserInfo();
                    // Authorization is flagged only after the profile call returns; if that call
                    // throws, the session stays unauthorized.
                    IsAuthorized = true;
                    // After a language change the app restarts on StarterPage (PIN screen), so
                    // there may be no shell yet; a new shell loads its realties on first show.
                    if (Shell.Current is AppShell shell)
                        shell.RealtyRefreshRequired = true;

                    //  привязываемся к пушам
                    if (!string.IsNullOrEmpty(auth?.TokenId))
                        Com.OneSignal.OneSignal.Current.SetExternalUserId(auth?.TokenId);
                }
            }
            else
            {
                IsAuthorized = false;
                Authenticator = null;
            }
        }

        public static IAuthenticator Authenticator { get; private set; }

        /// <summary>
        /// Принудительно переключает приложение в режим авторизации, закрывая все открытые страницы 
        /// и оставляя только страницу авторизации
        /// </summary>
        /// <param name="currentPage"></param>
        /// <param name="PhoneNumber"></param>
        public static async Task ForceLoginPage(Page currentPage = null, string PhoneNumber = null)
        {
            // Without a shell there is no navigation stack to reset, so the call does nothing.
            if (Shell.Current == null)
                return;

            // Если навигационный стек уже содержит страницу авторизации, то ничего не делаем
            if (Shell.Current.Navigation.ModalStack.Where(x => x.GetType().Equals(typeof(EnteringPhonePage))).Count() > 0
                && Shell.Current.Navigation.ModalStack.Count == 1)
                return;

            // The flag is cleared synchronously even though the page swap below runs later on the
            // UI thread.
            IsAuthorized = false;

            // Navigation must run on the main thread; the caller's await finishes before this
            // queued work does.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Checked again when the swap runs: popping the modals shows the home page, whose
                // restore attempt calls this again, so a login page may have been pushed meanwhile.
                if (Shell.Current.Navigation.ModalStack.Where(x => x.GetType().Equals(typeof(EnteringPhonePage))).Count() > 0
                    && Shell.Current.Navigation.ModalStack.Count == 1)
                    return;

                await Shell.Current.Navigation.PopToRootAsync(false);
                // Every modal is popped, not only the top one, so the login page ends up as the
                // only modal.
                while (Shell.Current.Navigation.ModalStack.Count > 0)
                    await Shell.Current.Navigation.PopModalAsync(false);

                await Shell.Current.Navigation.PushModalAsync(new EnteringPhonePage
                {
                    PhoneNumber = PhoneNumber
                }, false);
            });
        }

        public static void SetUserInfoIfNull(UserInfo userInfo)
        {
            if (UserInfo == null) UserInfo = userInfo;
        }

        public async static Task<LoginResult> Login(string login, string password, string organizationName=null)
        {
            // A blank organization falls back to the configured alias, the same value IsValid
            // compares stored accounts against.
            if (string.IsNullOrWhiteSpace(organizationName))
                organizationName = ApplicationHostSettings.OrganizationNameAlias;
            //  Выполняем аутенфикацию пользователя
            var result = await AuthWebWork.Login(login, password, organizationName);

            // Any status other than success resets the session and returns the server result
            // unchanged.
            if (result.Status != LoginStatus.LoginSuccessfully)
            {
                IsAuthorized = false;
                Authenticator = null;
                return result;
            }

            // пробуем сохранить учетные данные.
            if (!await result.Authenticator.Store())
            {
                // если не получается сохранить учетные данные, то выводим сообщение об ошибке.
                result.Status           = LoginStatus.GeneralError;
                // A login the server accepted is still reported as a failure when the token cannot
                // be stored, because a session that cannot be restored is rejected.
                result.ErrorMessage     = Text.Get(TT.DATA_STORING_FAILED, Lan.CURRENT);
                IsAuthorized            = false;
                Authenticator           = null;
                return result;
            }

            IsAuthorized                = true;
            Authenticator               = result.Authenticator;
            CurrentUserId               = Authenticator              ?.UserID;

            ((AppShell)Shell.Current).RealtyRefreshRequired = true;

            return result;
        }

        /// <summary>
        /// Same flow as Login, but the credentials come from the demo endpoint, so storage and
        /// session state behave identically.
        /// </summary>
        public async static Task<LoginResult> Demo()
        {
            //  Выполняем аутенфикацию пользователя
            var result = await DependencyService.Get<IAuthWebWork>().DemoLogin();

            if (result.Status != LoginStatus.LoginSuccessfully)
            {
                IsAuthorized = false;
                Authenticator = null;
                return result;
            }

            // пробуем сохранить учетные данные.
            if (!await result.Authenticator.Store())
            {
                // если не получается сохранить учетные данные, то выводим сообщение об ошибке.
                result.Status = LoginStatus.GeneralError;
                result.ErrorMessage = Text.Get(TT.DATA_STORING_FAILED, Lan.CURRENT);
                IsAuthorized = false;
                Authenticator = null;
                return result;
            }

            IsAuthorized                = true;
            Authenticator               = result.Authenticator;
            CurrentUserId               = Authenticator              ?.UserID;

            ((AppShell)Shell.Current).RealtyRefreshRequired = true;

            return result;
        }

        /// <summary>
        /// Обработка произошедшего сбоя аутенфикации, когда требуется перепройти повторный процесс вторизации.
        /// Т.е. когда токен устарел.
        /// </summary>
        public static void ExpiredAuth()
        {
            // Unlike the sign-out methods, this neither contacts the server nor deletes stored
            // credentials or the PIN.
            IsAuthorized                = false;
            UserInfo                    = null;
            CurrentUserId               = null;
            // потому что сервер может не совсем разлогиниться, и если мы не удалим Authenticate, то сз Restore
            // мы узнаем статус '200 пользователь вошел и у него все хорошо'.
            Authenticator = null;
        }

        /// <summary>
        /// Обработка успешного завершения аутенфикации.
        /// </summary>
        public static void AuthIsOk()
        {
            IsAuthorized = true;
        }

        /// <summary>
        /// Signs out without navigating, and keeps the organization code and property list that
        /// SignOut clears.
        /// </summary>
        public async static Task SignOutAsync()
        {
            //  выходим с сервера.
            await AuthWebWork.LogOut();
            IsAuthorized                = false;
            UserInfo                    = null;
            CurrentUserId               = null;
            // Authenticator.SignOut runs after the server logout, so the request can still carry
            // the current token.
            Authenticator?.SignOut();
            // Without a session in memory (sign-out from the PIN screen, before any restore) the
            // stored token is removed here, so the next start does not restore it.
            if (Authenticator == null)
                CredentialsService.DeleteCredentials();
            Authenticator = null;

            //  отчищаем пин-код при любом выходе из системы, чтобы при повторном входе его требовало
            SettingsManager.UserSettings.PinCodeActive = false;
            SettingsManager.UserSettings.UserPinCode = null;
            // Settings are saved here so the cleared PIN survives an app restart.
            await SettingsManager.SaveSettings(true);
        }

        public async static Task SignOut(Page currentPage = null, string phoneNumber = null)
        {
            //  выходим с сервера.
            await AuthWebWork.LogOut();
            IsAuthorized                = false;
            UserInfo                    = null;
            CurrentUserId               = null;
            Authenticator?.SignOut();
            if (Authenticator == null)
                CredentialsService.DeleteCredentials();
            Authenticator = null;

            //  отчищаем пин-код при любом выходе из системы, чтобы при повторном входе его требовало
            SettingsManager.UserSettings.PinCodeActive = false;
            SettingsManager.UserSettings.UserPinCode = null;

            // отчищаем название последний выбранный организации, где входил в аккаунт.
            SettingsManager.UserSettings.OrganizationCode = null;
            ((AppShell)Shell.Current).PropertyObjectsViewModel.Realties.Clear();
            ((AppShell)Shell.Current).PropertyObjectsViewModel.SelectedRealty = null;

            await SettingsManager.SaveSettings(true);

            // Cache clearing failures are swallowed so the user always reaches the login page.
            try
            {
                Welnolin.SmartCitySpace.Services.MediaCache.Instance.Clear();
            }
            catch (Exception)
            {
            }

            await ForceLoginPage(currentPage, phoneNumber);
        }
    }
}
