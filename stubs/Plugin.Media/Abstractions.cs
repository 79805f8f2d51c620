// Stand-in for the Plugin.Media package: only the members BRINOREL calls, working on the stand-in phone.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<bool> Initialize();

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default);

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default);
    }

    public class MediaFile : IDisposable
    {
        private readonly Func<Stream> streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            this.streamGetter = streamGetter;
        }

        public string Path { get; }

        /// <summary>Opens a new stream on the photo.</summary>
        public Stream GetStream()
        {
            return streamGetter();
        }

        /// <summary>
        /// Empty in this stub, so GetStream still works after Dispose; in Plugin.Media, Dispose
        /// marks the file disposed and a later GetStream throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
        Custom,
        MaxWidthHeight
    }

    public enum CameraDevice
    {
        Rear,
        Front
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        public int CompressionQuality { get; set; } = 100;

        public int? MaxWidthHeight { get; set; }
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        public bool RotateImage { get; set; }

        public bool? AllowCropping { get; set; }

        public bool SaveToAlbum { get; set; }

        public CameraDevice DefaultCamera { get; set; }

        public int CompressionQuality { get; set; } = 100;

        public int? MaxWidthHeight { get; set; }
    }
}
