// Stand-in for the Plugin.Fingerprint package: only the members BRINOREL calls, working on the stand-in phone.
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; set; } = new PhoneFingerprint();
    }

    /// <summary>The fingerprint sensor of the stand-in phone: the phone shows the prompt and answers it.</summary>
    public class PhoneFingerprint : IFingerprint
    {
        private TaskCompletionSource<FingerprintAuthenticationResult> pending;

        public bool HasSensor { get; set; } = true;

        /// <summary>The prompt waiting for the user's finger, else null.</summary>
        public AuthenticationRequestConfiguration PendingPrompt { get; private set; }

        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
        {
            return Task.FromResult(HasSensor);
        }

        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
        {
            if (!HasSensor)
            {
                return Task.FromResult(new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.NotAvailable });
            }
            pending = new TaskCompletionSource<FingerprintAuthenticationResult>();
            PendingPrompt = authRequestConfig;
            return pending.Task;
        }

        /// <summary>The user accepts or rejects the pending prompt.</summary>
        public void Answer(bool accepted)
        {
            TaskCompletionSource<FingerprintAuthenticationResult> tcs = pending;
            if (tcs == null)
            {
                return;
            }
            pending = null;
            PendingPrompt = null;
            FingerprintAuthenticationResultStatus status = accepted ? FingerprintAuthenticationResultStatus.Succeeded : FingerprintAuthenticationResultStatus.Failed;
            tcs.SetResult(new FingerprintAuthenticationResult { Status = status });
        }
    }
}
