// Stand-in for Acr.UserDialogs (not served here): AlertAsync shown as a Xamarin.Forms alert on the
// current main page.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogsImpl();
    }

    class UserDialogsImpl : IUserDialogs
    {
        public Task AlertAsync(string message, string title = null, string okText = null)
            => Application.Current.MainPage.DisplayAlert(title, message, okText ?? "OK");
    }
}
