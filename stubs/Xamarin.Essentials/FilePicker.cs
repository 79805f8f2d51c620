// Stand-in for the Xamarin.Essentials package: only the members BRINOREL calls, working on the stand-in phone.
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class PickOptions
    {
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);
    }

    /// <summary>The phone's file picker: a pick waits until the phone answers.</summary>
    public static class FilePicker
    {
        private static TaskCompletionSource<FileResult> pending;

        public static bool Pending => pending != null;

        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            pending = new TaskCompletionSource<FileResult>();
            return pending.Task;
        }

        /// <summary>The user picks the file at path, or cancels when path is null.</summary>
        public static void Answer(string path)
        {
            TaskCompletionSource<FileResult> tcs = pending;
            if (tcs == null)
            {
                return;
            }
            pending = null;
            tcs.SetResult(path == null ? null : new FileResult(path));
        }
    }
}
