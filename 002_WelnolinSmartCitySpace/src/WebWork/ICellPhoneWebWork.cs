/*
 * Phone-number registration contract: uniqueness and registration checks, sending, resending and
 * checking an SMS confirmation code, registering a new user, and changing a password. Send and
 * resend return an enum status paired with a message. The check, register and password calls
 * return a success flag with a message, and IsRegistered returns WebWorkResult.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public enum SendSMSResultStatus
    {
        Sent,
        SentPreviusly,
        LimitsExceeded,
        NewCodeRequired,
        ErrorSending
    }

    public enum ResendSMSResultStatus
    {
        Resent,
        AlreadySent,
        NoResendAvailable,
        ErrorResending
    }

    public interface ICellPhoneWebWork
    {
        /// <summary>
        /// The result is a nullable bool, so callers must handle null as well as true and false.
        /// The overload below also takes an organization code.
        /// </summary>
        Task<bool?> IsPhoneUnique(string cellPhoneNumber);

        Task<bool?> IsPhoneUnique(string cellPhoneNumber, string organizationCode);

        Task<WebWorkResult> IsRegistered(string cellPhoneNumber, string organizationCode);

        Task<(SendSMSResultStatus status, string message)> SendConfirmationCode(string phoneNumber, bool isPhoneExist);

        Task<(ResendSMSResultStatus status, string message)> ResendConfirmationCode(string phoneNumber);

        Task<(bool success, string message)> CheckConfirmationCode(string phoneNumber, string code);

        Task<(bool success, string message)> RegisterNewUser(string phone, string password);

        Task<(bool success, string message)> ChangePassword(string phone, string password);
    }

}
