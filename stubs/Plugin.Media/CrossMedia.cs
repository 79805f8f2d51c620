// Stand-in for the Plugin.Media package: only the members BRINOREL calls, working on the stand-in phone.
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; set; } = new PhoneMedia();
    }

    /// <summary>The gallery and camera of the stand-in phone: the phone answers each pick with a file path.</summary>
    public class PhoneMedia : IMedia
    {
        private TaskCompletionSource<MediaFile> pending;

        /// <summary>"photo" or "camera" while a pick waits for the user, else null.</summary>
        public string PendingPick { get; private set; }

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default)
        {
            return Wait("photo");
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default)
        {
            return Wait("camera");
        }

        /// <summary>The user picks the file at path, or cancels when path is null.</summary>
        public void Answer(string path)
        {
            TaskCompletionSource<MediaFile> tcs = pending;
            if (tcs == null)
            {
                return;
            }
            pending = null;
            PendingPick = null;
            tcs.SetResult(path == null ? null : new MediaFile(path, () => File.OpenRead(path)));
        }

        private Task<MediaFile> Wait(string kind)
        {
            pending = new TaskCompletionSource<MediaFile>();
            PendingPick = kind;
            return pending.Task;
        }
    }
}
