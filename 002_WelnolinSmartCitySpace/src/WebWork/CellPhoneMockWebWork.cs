/*
 * Implements ICellPhoneWebWork with fixed answers and sends no request, so the phone registration
 * flow can run without the server. Phone +70000000001 counts as already registered and
 * +70000000002 as free. Code 3333 is the only accepted confirmation code. Sending codes, resending
 * codes and changing passwords always report success.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork
{
    public class CellPhoneMockWebWork : WebWorkBase, ICellPhoneWebWork
    {
        public async Task<(bool success, string message)> CheckConfirmationCode(string phoneNumber, string code)
        {
            // Only this exact code passes, and the phone number is not looked at.
            if (code == "3333")
                return await Task.FromResult((true, "Код подтверждения введен верно"));

            return await Task.FromResult((false, "Код подтверждения введен не верно"));
        }

        public async Task<bool?> IsPhoneUnique(string cellPhoneNumber)
        {
            if (cellPhoneNumber == "+70000000001")
                return await Task.FromResult<bool?>(false);
            if (cellPhoneNumber == "+70000000002")
                return await Task.FromResult<bool?>(true);

            // Any other number counts as free when it is an optional plus followed by 8 to 15
            // digits. For example, +7123456789 gives true, while 12-34 fails the pattern and gives
            // null, the same value CellPhoneWebWork returns for a failed check.
            if (Regex.Match(cellPhoneNumber, "^(\\+?[0-9]{8,15})$").Success)
                return await Task.FromResult<bool?>(true);

            return await Task.FromResult<bool?>(null);
        }

        public async Task<bool?> IsPhoneUnique(string cellPhoneNumber, string orgCode)
        {
            // Follows the same rules as the overload above, and orgCode is ignored.
            if (cellPhoneNumber == "+70000000001")
                return await Task.FromResult<bool?>(false);
            if (cellPhoneNumber == "+70000000002")
                return await Task.FromResult<bool?>(true);

            if (Regex.Match(cellPhoneNumber, "^(\\+?[0-9]{8,15})$").Success)
                return await Task.FromResult<bool?>(true);

            return await Task.FromResult<bool?>(null);
        }

        public async Task<WebWorkResult> IsRegistered(string cellPhoneNumber, string organizationCode = null)
        {
            return null;
        }

        public async Task<(ResendSMSResultStatus status, string message)> ResendConfirmationCode(string phoneNumber)
        {
            return await Task.FromResult((ResendSMSResultStatus.Resent, "Сообщение отправлено"));
        }

        public async Task<(SendSMSResultStatus status, string message)> SendConfirmationCode(string phoneNumber, bool isPhoneExist)
        {
            return await Task.FromResult((SendSMSResultStatus.Sent, "Сообщение отправлено"));
        }

        public async Task<(bool success, string message)> RegisterNewUser(string phone, string password)
        {
            // Only the first test number is refused; every other phone, including the second test
            // number, registers successfully.
            if (phone == "+70000000001")
                return await Task.FromResult((false, "Пользователь уже присутствует в системе"));
            if (phone == "+70000000002")
                return await Task.FromResult((true, "Пользователь успешно зарегистрирован"));

            return await Task.FromResult((true, "Пользователь успешно зарегистрирован"));
        }

        public async Task<(bool success, string message)> ChangePassword(string phone, string password)
        {
            return await Task.FromResult((true, "Пароль успешно изменён"));
        }
    }
}
