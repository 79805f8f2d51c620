// Stand-in for the Xamarin.Essentials package: only the members BRINOREL calls, working on the stand-in phone.
namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>The phone's data folder; the phone sets it.</summary>
        public static string AppDataDirectory { get; set; } = ".device";
    }
}
