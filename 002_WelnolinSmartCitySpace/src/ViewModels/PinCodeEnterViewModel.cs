/*
 * Runs the two-step PIN setup screen: the user types a four-character code, then types it again,
 * and the code is accepted only when both entries match. At four characters, EnterCharCommand
 * either stores the first entry and clears the field, or compares the second entry with the stored
 * one. A match sends PIN_ENTER_OK and closes the modal page; a mismatch clears both entries after
 * half a second. IsBusy blocks new keys during the delayed resets, and the PinCode setter keeps
 * Length equal to the text's length.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Settings;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.ViewModels
{
    public class PinCodeEnterViewModel : BaseViewModel
    {
        private string _pinCode;
        private int _length;
        private bool _fingerprintValid;
        private string _fingerprintColor;
        private bool _fingerprintAvailable;
        private string _firstPinCode;
        private bool _pinCodeValid;
        private int _wrongAttempts;
        private string _userMessage;

        public PinCodeEnterViewModel()
        {
            // Sets FingerprintColor to the theme's primary color before any input.
            ResetPinCodeColor();

            UserMessage = "Установите новый PIN код приложения";

            EnterCharCommand = new Command<object>(async _char =>
            {
                // Keys are ignored only while a full four-character entry is being handled; below
                // four characters they are accepted even when IsBusy is set.
                if (Length == 4 && IsBusy) { return; }

                if (Length < 4)
                {
                    // PinCode starts as null, and string concatenation treats null as empty, so
                    // the first key gives a one-character code; the setter updates Length, which
                    // the next check reads.
                    PinCode += _char?.ToString();
                }

                if (Length == 4)
                {
                    // A null or empty stored code means this is the first of the two entries.
                    if (string.IsNullOrEmpty(_firstPinCode))
                    {
                        _firstPinCode = PinCode;
                        UserMessage = "Повторите новый PIN код для продолжения";
                        IsBusy = true;
                        // Leaves the four characters and the new prompt visible for 500 ms, then
                        // clears the field and unlocks input for the confirmation entry.
                        await DelayActionAsync(500, () =>
                        {
                            Length = 0;
                            PinCode = string.Empty;
                            ResetPinCodeColor();
                            IsBusy = false;
                        });
                    }
                    else
                    {
                        // Ordinal, case-sensitive comparison of the second entry with the stored
                        // first one.
                        if (PinCode != null && _firstPinCode != null && PinCode.Equals(_firstPinCode))
                        {
                            PinCodeValid = true;
                            UserMessage = "PIN код установлен.";
                            FingerprintColor = PinCodeValid ? "#00ff00" : "#ff0000";
                            // The message is sent before the modal page is popped.
                            MessagingCenter.Send(this, MessageIds.PIN_ENTER_OK);
                            await Application.Current.MainPage.Navigation.PopModalAsync();
                        }
                        else
                        {
                            PinCodeValid = false;
                            FingerprintColor = PinCodeValid ? "#00ff00" : "#ff0000";
                            UserMessage = "Введенные PIN коды не совпадают. Повторите ввод";
                            IsBusy = true;
                            await DelayActionAsync(500, () =>
                            {
                                Length = 0;
                                PinCode = string.Empty;
                                // Clears the stored first code as well, so the next four
                                // characters start the setup over instead of retrying the
                                // confirmation.
                                _firstPinCode = string.Empty;
                                ResetPinCodeColor();
                                IsBusy = false;
                            });
                        }
                    }
                }
            });

            BackspaceCommand = new Command<object>(_char =>
            {
                if (Length > 0)
                {
                    // Drops the last character; for example "123" with Length 3 becomes "12", and
                    // the setter then sets Length to 2.
                    PinCode = PinCode.Substring(0, Length - 1);
                }
            });

            FingerprintCommand = new Command<object>(x => { });

            // Fingerprint entry is switched off on this screen.
            FingerprintAvailable = false;
        }

        async private void CheckFingerprint(bool useDialog)
        {
        }

        public string PinCode
        {
            get => _pinCode;
            set
            {
                _pinCode = value;
                // Length follows the text; assigning null would throw here, so the resets assign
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
        public string FirstPinCode
        {
            get => _firstPinCode;
            set
            {
                _firstPinCode = value;
                OnPropertyChanged(nameof(FirstPinCode));
            }
        }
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
        /// Logout is not offered on this screen.
        /// </summary>
        public bool LogoutAvailable => false;

        void ResetPinCodeColor()
        {
            // Applied only when the resource is a Color; otherwise FingerprintColor keeps its
            // current value.
            if (Application.Current.Resources["PrimaryColor"] is Color)
            {
                FingerprintColor = General.GetHexString((Color)Application.Current.Resources["PrimaryColor"]);
            }
        }

        /// <summary>
        /// Awaits Task.Delay for the given milliseconds, then runs the action; the callers use it
        /// to keep the entered code and message visible before the reset.
        /// </summary>
        public async Task DelayActionAsync(int delay, Action action)
        {
            await Task.Delay(delay);
            action.Invoke();
        }
    }
}
