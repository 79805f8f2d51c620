// Stand-in for the Acr.UserDialogs package: only the members BRINOREL calls, working on the stand-in phone.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);

        IDisposable Toast(ToastConfig cfg);

        void ShowLoading(string title = null, MaskType? maskType = null);

        void HideLoading();

        IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);

        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        public System.Drawing.Color? BackgroundColor { get; set; }

        public TimeSpan Duration { get; set; }
    }

    public enum MaskType
    {
        Black,
        Clear,
        Gradient,
        None
    }

    public static class UserDialogs
    {
        /// <summary>
        /// This stub starts with a ready instance, whereas the real package on Android throws until
        /// UserDialogs.Init is called.
        /// </summary>
        public static IUserDialogs Instance { get; set; } = new PhoneUserDialogs();
    }
}
