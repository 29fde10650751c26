/*
 * Checks the app PIN at unlock, or lets the user sign in with a fingerprint, and reports the
 * outcome only through MessagingCenter messages. At four characters, EnterCharCommand compares the
 * entry with the PIN saved in user settings. A match sends PIN_OK; a miss sends PIN_WRONG,
 * vibrates, counts the attempt and clears the field after one second. On construction a background
 * task asks the fingerprint plugin whether a sensor is available and, if so, starts a scan on the
 * main thread; FingerprintCommand starts a scan on demand. LogoutCommand asks for confirmation and
 * sends LOGOUT.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Settings;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class PinCodeViewModel : BaseViewModel
    {
        private string _pinCode;
        private int _length;
        private bool _fingerprintValid;
        private string _fingerprintColor;
        private bool _fingerprintAvailable;
        private bool _pinCodeValid;
        private int _wrongAttempts;
        private string _userMessage;

        public PinCodeViewModel()
        {
            ResetPinCodeColor();

            // Length starts at 0 so the first key passes the Length < 4 check; PinCode itself
            // stays null until that key.
            Length = 0;

            UserMessage = "Введите PIN код приложения";

            EnterCharCommand = new Command<object>(async _char =>
            {
                // While the wrong-PIN reset is pending, Length is still 4 and IsBusy is set, so
                // keys are ignored.
                if (Length == 4 && IsBusy) { return; }

                if (Length < 4)
                {
                    PinCode += _char?.ToString();
                }

                if (Length == 4)
                {
                    // UserPinCode is read from settings on each check; when no PIN is saved it is
                    // null and every entry counts as wrong.
                    if (PinCode != null && UserPinCode != null && PinCode.Equals(UserPinCode))
                    {
                        PinCodeValid = true;
                        UserMessage = "Верный PIN код. Запуск приложения...";
                        // The view model does not navigate here; it only sends the message.
                        MessagingCenter.Send(this, MessageIds.PIN_OK);
                    }
                    else
                    {
                        PinCodeValid = false;
                        FingerprintColor = PinCodeValid ? "#00ff00" : "#ff0000";
                        UserMessage = "Неверный PIN код. Повторите попытку";
                        MessagingCenter.Send(this, MessageIds.PIN_WRONG);
                        // Vibration can throw on devices without support; both kinds of exception
                        // are swallowed so the reset below still runs.
                        try { Vibration.Vibrate(); }
                        catch (FeatureNotSupportedException) { /* Feature not supported on device */ }
                        catch (Exception) { /* Other error has occurred. */ }
                        _wrongAttempts++;
                        IsBusy = true;
                        // Keeps the red color and the error message visible for one second before
                        // the field clears and input unlocks.
                        await DelayActionAsync(1000, () =>
                        {
                            Length = 0;
                            PinCode = string.Empty;
                            ResetPinCodeColor();
                            IsBusy = false;
                        });
                    }
                }

            });

            BackspaceCommand = new Command<object>(_char =>
            {
                if (Length > 0)
                {
                    PinCode = PinCode.Substring(0, Length - 1);
                }
            });

            FingerprintCommand = new Command<object>(async x => 
            { 
                // Taps while a scan is in progress return at once.
                if (FingerprintBisy) { return; }
                try
                {
                    FingerprintBisy = true;
                    // The scan is awaited, so FingerprintBisy stays set until it ends and its
                    // errors are caught here.
                    await CheckFingerprintAsync(true);
                }
                catch (Exception exception) { App.RegisterException(exception); }
                finally { FingerprintBisy = false; }
            });

            LogoutCommand = new Command<object>(async x =>
            {
                // DisplayAlert returns true only for the YES button, so cancelling sends nothing.
                if (await Application.Current.MainPage.DisplayAlert(TT.WARNING.Text(), "Для продолжения работы с приложением Вам необходимо ввести PIN код или использовать отпечаток пальца (при наличии сканера в устройстве).\nЕсли Вы забыли PIN код, то Вы можете повторно выполнить вход в приложение, используя логин (номер телефона) и пароль.\n\nПродолжить выход из приложения для повторного ввода логина и пароля?", TT.YES.Text(), TT.CANCEL.Text()))
                {
                    MessagingCenter.Send(this, MessageIds.LOGOUT);
                }

            });

            // The availability check runs on a background task; the scan prompt is passed back to
            // the main thread with BeginInvokeOnMainThread.
            Task.Run(async () =>
            {
                // Set from the background task, so this change notification is raised off the main
                // thread.
                FingerprintAvailable = await CrossFingerprint.Current.IsAvailableAsync(false);

                if (FingerprintAvailable) { Device.BeginInvokeOnMainThread(() => CheckFingerprint(false)); }
            });
        }

        public async Task DelayActionAsync(int delay, Action action)
        {
            await Task.Delay(delay);
            action.Invoke();
        }

        /// <summary>
        /// Lets the scan start from the Action passed to BeginInvokeOnMainThread, which cannot
        /// await a Task.
        /// </summary>
        async private void CheckFingerprint(bool useDialog)
        {
            await CheckFingerprintAsync(useDialog);
        }

        /// <summary>
        /// Shows the plugin's authentication prompt; on success FINGERPRINT_OK is sent before
        /// FingerprintValid is updated, and a failed or cancelled scan sets FingerprintValid to
        /// false.
        /// </summary>
        private async Task CheckFingerprintAsync(bool useDialog)
        {
            var request = new AuthenticationRequestConfiguration("Вход в приложение", "Прикоснитесь к сенсору отпечатка пальцев..");
            var result = await CrossFingerprint.Current.AuthenticateAsync(request);
            if (result.Authenticated) { MessagingCenter.Send(this, MessageIds.FINGERPRINT_OK); }
            FingerprintValid = result.Authenticated;
        }

        public string PinCode
        {
            get => _pinCode;
            set
            {
                _pinCode = value;
                // Length follows the text; assigning null would throw here, so the reset assigns
                // string.Empty.
                Length = _pinCode.Length;
                OnPropertyChanged(nameof(PinCode));
            }
        }

        public int Length
        {
            get => _length;
            set
            {
                _length = value;
                OnPropertyChanged(nameof(Length));
            }
        }

        public ICommand EnterCharCommand { get; set; }
        public ICommand BackspaceCommand { get; set; }
        public ICommand LogoutCommand { get; set; }
        public bool FingerprintBisy { get; set; }
        public ICommand FingerprintCommand { get; set; }
        public bool FingerprintValid
        {
            get => _fingerprintValid;
            set
            {
                _fingerprintValid = value;
                OnPropertyChanged(nameof(FingerprintValid));
            }
        }
        public string FingerprintColor
        {
            get => _fingerprintColor;
            set
            {
                _fingerprintColor = value;
                OnPropertyChanged(nameof(FingerprintColor));
            }
        }
        public bool FingerprintAvailable
        {
            get => _fingerprintAvailable;
            set
            {
                _fingerprintAvailable = value;
                OnPropertyChanged(nameof(FingerprintAvailable));
            }
        }
        /// <summary>
        /// Read on each access, so a PIN changed in settings is used by the next check.
        /// </summary>
        string UserPinCode => SettingsManager.UserSettings.UserPinCode;
        public bool PinCodeValid
        {
            get => _pinCodeValid;
            set
            {
                _pinCodeValid = value;
                OnPropertyChanged(nameof(PinCodeValid));
            }
        }
        public string UserMessage
        {
            get => _userMessage;
            set
            {
                _userMessage = value;
                OnPropertyChanged(nameof(UserMessage));
            }
        }
        /// <summary>
        /// Logout is offered here; the confirmation text tells users who forgot the PIN to sign in
        /// again with their login and password.
        /// </summary>
        public bool LogoutAvailable => true;

        void ResetPinCodeColor()
        {
            // Applied only when the resource is a Color; otherwise FingerprintColor keeps its
            // current value.
            if (Application.Current.Resources["PrimaryColor"] is Color)
                FingerprintColor = General.GetHexString((Color)Application.Current.Resources["PrimaryColor"]);
        }
    }
}
