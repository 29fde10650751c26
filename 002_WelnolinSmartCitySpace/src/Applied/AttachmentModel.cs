/*
 * Builds a display model for an attached file from its path. Image paths get an image source
 * loaded from the file, and every other path gets a 48-point font glyph icon. The last path
 * segment becomes Name, and a shortened form of it becomes DisplayName. IsAnImage decides by the
 * text after the last dot, checked against a fixed extension list. IsAFile accepts any path whose
 * last dot-separated part is non-empty and that is not an image.
 */
using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.Applied
{
    public class AttachmentModel
    {
        public string Path { get; set; }
        public ImageSource ImageSource { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool IsImage { get; set; }

        public static AttachmentModel CreateFromPath(string path)
        {
            var Instance = new AttachmentModel();
            Instance.Path = path;
            Instance.IsImage = false;
            if (IsAnImage(path))
            {
                Instance.ImageSource = ImageSource.FromFile(path);
                Instance.IsImage = true;
            }
            else
            {
                FontImageSource fontImageSource = new FontImageSource();
                fontImageSource.Glyph = "\uf15c";
                // The font family comes from the application resource "FontAwesomeSolid" through
                // an `as` cast to OnPlatform<string>, so a resource of another type yields null
                // here.
                fontImageSource.FontFamily = Application.Current.Resources["FontAwesomeSolid"] as OnPlatform<string>;
                fontImageSource.Size = 48.0;
                Instance.ImageSource = fontImageSource;
            }
            Instance.Name = path;
            Instance.DisplayName = path;
            var textName = path;
            // Name keeps the full path unless a slash or backslash is present. RemoveEmptyEntries
            // stops a trailing separator from producing an empty name, so "docs/report.pdf/" gives
            // "report.pdf".
            if (path.Contains("\\") || path.Contains("/"))
            {
                textName = path.Split(new string[] { "\\", "/" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
                Instance.Name = textName;
            }

            // Names longer than 30 characters are cut to the first 12 and last 12 characters
            // joined by "...", which gives 27 characters. For a 40-character name, indexes 0–11
            // and 28–39 are kept.
            int maxNameLength = 30;
            int showAtBeginAndEnd = 12;
            if (textName.Length > maxNameLength)
            {
                textName = textName.Substring(0, showAtBeginAndEnd) + "..." + textName.Substring(textName.Length - showAtBeginAndEnd, showAtBeginAndEnd);
            }
            Instance.DisplayName = textName;

            return Instance;
        }

        public static bool IsAnImage(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            // The extension is everything after the last dot. A path with no dot yields the whole
            // path, and a dot inside a directory name yields text such as "v2/file", which matches
            // nothing. The check ignores case and surrounding spaces.
            var extension = path.Split('.').LastOrDefault();
            if (string.IsNullOrEmpty(extension))
            {
                return false;
            }

            extension = extension.Trim().ToLower();
            if (new string[] { "jpg", "jpeg", "png", "gif", "bmp", "svg", "webp" }.Contains(extension))
            {
                return true;
            }
            return false;
        }

        public static bool IsAFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            // Splitting always yields at least one part, so this rejects only paths ending in a
            // dot. A path with no dot at all passes and counts as a file.
            if (string.IsNullOrEmpty(path.Split('.').LastOrDefault()))
            {
                return false;
            }

            return !IsAnImage(path);
        }
    }
}
