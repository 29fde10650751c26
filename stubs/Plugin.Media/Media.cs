// Stand-in for Xam.Plugin.Media (Plugin.Media, Plugin.Media.Abstractions; not served here).
// The stand-in phone's camera and photo library both hand out the first file (by name) of the
// folder "gallery" in the device data folder (env DEVICE_DATA, default a folder in the temp
// folder); an empty or missing gallery is a cancelled pick (null).
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    class MediaImplementation : IMedia
    {
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(FirstInGallery());

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(FirstInGallery());

        static MediaFile FirstInGallery()
        {
            var gallery = Path.Combine(Environment.GetEnvironmentVariable("DEVICE_DATA") is string d && d != ""
                ? d : Path.Combine(Path.GetTempPath(), "device-data"), "gallery");
            var file = Directory.Exists(gallery) ? Directory.GetFiles(gallery).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
            return file == null ? null : new MediaFile(file);
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full, Custom, MaxWidthHeight }

    public enum CameraDevice { Rear, Front }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }

    public class StoreMediaOptions
    {
        public string Directory { get; set; }
    }

    public class StoreCameraMediaOptions : StoreMediaOptions
    {
        public bool SaveToAlbum { get; set; }
        public int CompressionQuality { get; set; } = 100;
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int? MaxWidthHeight { get; set; }
        public CameraDevice DefaultCamera { get; set; }
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose() { }
    }
}
