// Stand-in for the Acr.UserDialogs package: only the members BRINOREL calls, working on the stand-in phone.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    /// <summary>The dialogs of the stand-in phone: the phone reads what is shown and answers alerts.</summary>
    public class PhoneUserDialogs : IUserDialogs
    {
        private readonly Queue<KeyValuePair<string, TaskCompletionSource<bool>>> alerts =
            new Queue<KeyValuePair<string, TaskCompletionSource<bool>>>();

        /// <summary>Each toast's text in order; the phone clears it after showing them.</summary>
        public List<string> Toasts { get; } = new List<string>();

        /// <summary>Text of the loading overlay while it is shown, else null.</summary>
        public string LoadingText { get; private set; }

        /// <summary>The alert waiting for the user ("title: message [ok]"), else null.</summary>
        public string PendingAlert
        {
            get { return alerts.Count > 0 ? alerts.Peek().Key : null; }
        }

        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            Toasts.Add(title);
            return new Disposer(null);
        }

        public IDisposable Toast(ToastConfig cfg)
        {
            Toasts.Add(cfg.Message);
            return new Disposer(null);
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            LoadingText = title ?? "Loading";
        }

        public void HideLoading()
        {
            LoadingText = null;
        }

        public IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            if (show)
            {
                ShowLoading(title, maskType);
            }
            return new Disposer(HideLoading);
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            string text = (string.IsNullOrEmpty(title) ? "" : title + ": ") + message + " [" + (okText ?? "OK") + "]";
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            alerts.Enqueue(new KeyValuePair<string, TaskCompletionSource<bool>>(text, tcs));
            return tcs.Task;
        }

        /// <summary>The user presses OK on the pending alert.</summary>
        public void AnswerAlert()
        {
            if (alerts.Count == 0)
            {
                return;
            }
            alerts.Dequeue().Value.SetResult(true);
        }

        private sealed class Disposer : IDisposable
        {
            private readonly Action action;

            public Disposer(Action action)
            {
                this.action = action;
            }

            public void Dispose()
            {
                action?.Invoke();
            }
        }
    }
}
