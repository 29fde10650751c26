/*
 * Wraps device media features behind one shared instance. It checks and requests camera and
 * storage permissions, takes a photo, picks a photo or a document, and opens a URL in the browser
 * or an external app. The capture and pick methods return null when the device lacks support or
 * when the plugin call throws. Exceptions are logged through App.RegisterException, except in
 * OpenFile, which returns null silently. MakePhoto does not check permissions itself, so
 * CanMakePhoto is the step that obtains them.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace Welnolin.SmartCitySpace.Applied
{
    public class MediaHelper
    {
        /// <summary>
        /// Assigned once in the static constructor, which runs before the first use of the type.
        /// </summary>
        public static MediaHelper Instance { get; private set; }

        static MediaHelper()
        {
            Instance = new MediaHelper();
        }

        public async Task<Plugin.Permissions.Abstractions.PermissionStatus> CanMakePhoto()
        {
            // Both statuses are checked first. The user is asked only if either one is missing,
            // and both permissions are then requested together.
            var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                cameraStatus = results[Permission.Camera];
                storageStatus = results[Permission.Storage];
            }

            // Granted is returned only when both permissions are granted. If exactly one is
            // granted, the other one's status is returned, so camera Denied with storage Granted
            // gives Denied. If neither is granted, Denied is returned whatever the actual statuses
            // are.
            if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
            {
                return storageStatus;
            }
            if (cameraStatus != PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
            {
                return cameraStatus;
            }
            if (cameraStatus == PermissionStatus.Granted && storageStatus != PermissionStatus.Granted)
            {
                return storageStatus;
            }
            return Plugin.Permissions.Abstractions.PermissionStatus.Denied;
        }

        public async Task<MediaFile> MakePhoto(string directory)
        {
            // Returns null without opening the camera when no camera exists or capture is
            // unsupported.
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                return null;
            }
            try
            {
                // The photo is stored under the given directory and also saved to the album. It is
                // scaled so its larger side is at most 1024 pixels, at JPEG quality 95, starting
                // on the rear camera.
                return await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = directory,
                    SaveToAlbum = true,
                    CompressionQuality = 95,
                    PhotoSize = PhotoSize.MaxWidthHeight,
                    MaxWidthHeight = 1024,
                    DefaultCamera = CameraDevice.Rear
                });
            }
            catch (Exception ex)
            {
                App.RegisterException(ex);
                return null;
            }
        }

        public async Task<FileResult> OpenFile()
        {
            try
            {
                // Android filters by MIME type and iOS by uniform type identifier. The two lists
                // differ: archives appear only for Android, and PowerPoint and composite content
                // appear only for iOS.
                var jpegFormat = "image/jpeg";
                var pngFormat = "image/png";
                var gifFormat = "image/gif";
                var bmpFormat = "image/bmp";
                var txtFormat = "text/plain";
                var xmlFormat1 = "application/xml";
                var xmlFormat2 = "text/xml";
                var htmlFormat = "text/html";
                var pdfFormat = "application/pdf";

                var mswordFormat = "application/msword";
                var mswordOfficeFormat = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                var excelFormat = "application/vnd.ms-excel";
                var excelOfficeFormat = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                var rarFormat = "application/vnd.rar";
                var zipFormat = "application/zip";
                var x7zFormat = "application/x-7z-compressed";

                var uti_txt = "public.plain-text";
                var uti_txt2 = "public.text";
                var uti_txt3 = "public.utf8-plain-text";
                var uti_image = "public.image";
                var uti_png = "public.png";
                var uti_jpeg = "public.jpeg";
                var uti_bmp = "com.microsoft.bmp";
                var uti_pdf = "com.adobe.pdf";
                var uti_url = "public.file-url";
                var uti_word = "com.microsoft.word.doc";
                var uti_wordOffice = "org.openxmlformats.wordprocessingml.document";
                var uti_powerpoint = "com.microsoft.powerpoint.ppt";
                var uti_powerpointOffice = "org.openxmlformats.presentationml.presentation";
                var uti_excel = "com.microsoft.excel.xls";
                var uti_excelOffice = "org.openxmlformats.spreadsheetml.sheet";
                var uti_composite = "public.composite-content";

                var androidFileTypes = new[] {
                    jpegFormat, pngFormat, gifFormat, txtFormat, htmlFormat, xmlFormat1, xmlFormat2, mswordFormat,
                    mswordOfficeFormat, excelFormat, excelOfficeFormat, x7zFormat, zipFormat, rarFormat, bmpFormat,
                    pdfFormat
                };

                var iosFileTypes = new[] {
                    uti_txt, uti_txt2, uti_txt3, uti_png, uti_jpeg, uti_bmp, uti_composite, uti_pdf, uti_image,
                    uti_url, uti_word, uti_wordOffice, uti_powerpoint, uti_powerpointOffice, uti_excel, uti_excelOffice
                };

                // Only Android and iOS are given file types in the dictionary.
                var result = await FilePicker.PickAsync(new PickOptions
                {
                    FileTypes = new FilePickerFileType(new System.Collections.Generic.Dictionary<DevicePlatform, System.Collections.Generic.IEnumerable<string>>
                    {
                        { DevicePlatform.Android, androidFileTypes },
                        { DevicePlatform.iOS, iosFileTypes }
                    })
                });
                return result;
            }
            catch (Exception ex)
            {
                // Any exception gives null, and unlike the other methods here nothing is logged.
                return null;
            }
        }

        public async Task<MediaFile> OpenPhoto()
        {
            try
            {
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    return null;
                }
                // PhotoSize.Medium makes the plugin return a reduced-size copy rather than the
                // full image.
                var mediaOptions = new PickMediaOptions
                {
                    PhotoSize = PhotoSize.Medium
                };

                return await CrossMedia.Current.PickPhotoAsync(mediaOptions);
            }
            catch (Exception ex)
            {
                App.RegisterException(ex);
                return null;
            }
        }

        /// <summary>
        /// The target is chosen by extension. Images and PDF open in the browser, Office documents
        /// and videos go to the launcher, and anything else goes to the browser.
        /// </summary>
        public void OpenInExternalProgram(string url)
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    return;
                }
                // Building the Uri first makes a malformed URL throw before any branch runs, and
                // the catch below logs it.
                var uri = new Uri(url);
                // The extension is taken from the last dot of the whole URL. "file.pdf?x=1" gives
                // "pdf?x=1", matches no list and falls through to the browser.
                var fileExtension = url.Split('.').LastOrDefault()?.ToLower();
                if(fileExtension == null){ return; }

                var pictures = new System.Collections.Generic.List<string>();
                pictures.Add("jpg");
                pictures.Add("jpeg");
                pictures.Add("png");
                pictures.Add("gif");
                pictures.Add("bmp");
                pictures.Add("pdf");
                var files = new System.Collections.Generic.List<string>() { "doc", "xls", "ppt", "docx", "xlsx", "pptx" };
                var videos = new System.Collections.Generic.List<string>() { "mp4", "3gp" };

                if (pictures.Contains(fileExtension))
                {
                    Browser.OpenAsync(url);
                }
                else if (files.Contains(fileExtension))
                {
                    Launcher.OpenAsync(uri);
                }
                else if (videos.Contains(fileExtension))
                {
                    Launcher.OpenAsync(uri);
                }
                else
                {
                    Browser.OpenAsync(url);
                }
            }
            catch (Exception ex)
            {
                App.RegisterException(ex);
            }
        }
    }
}
