using System.Linq;

namespace Welnolin.SmartCitySpace.Models
{
    /// <summary>
    /// Привязанные к сообщению файлы
    /// </summary>
    public class FileInfo : IId
    {
        /// <summary>
        /// Имя файла
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Тип приложения
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Размер исходного файла, байт
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// Id
        /// </summary>
        public long FileInfoId { get; set; }

        /// <summary>
        /// A path to a file
        /// </summary>
        public string Path { get; set; }

        //##########################################################################################################################

        /// <summary>
        /// Идентификационный номер (FileInfoId)
        /// </summary>
        public string Id
        {
            get
            {
                // Id is the numeric FileInfoId as text; an unset id reads "0".
                return FileInfoId.ToString();
            }
        }

        /// <summary>
        /// Если приложение является картинкой
        /// </summary>
        public bool IsImage
        {
            get
            {
                // Type is not used; the kind of file is judged only by the extension in Path.
                if (string.IsNullOrEmpty(Path)) return false;
                // Takes the text after the last dot; a path without dots yields the whole path as
                // the extension.
                var extension = Path.Split('.').LastOrDefault();
                // A path ending in a dot gives an empty extension and counts as neither image nor
                // file.
                if (string.IsNullOrEmpty(extension)) return false;
                // Lowercased so "JPG" and "jpg" match the same entry.
                extension = extension.Trim().ToLower();

                // Only these seven extensions count as images.
                if ((new string[] { "jpg", "jpeg", "png", "gif", "bmp", "svg", "webp" }).Contains(extension)) return true;

                return false;
            }
        }

        /// <summary>
        /// Если приложение является обычным файлом
        /// </summary>
        public bool IsFile
        {
            get
            {
                if (string.IsNullOrEmpty(Path)) return false;
                // Checks only for a non-empty tail; unlike IsImage it does not trim, so a tail of
                // spaces still counts.
                if (string.IsNullOrEmpty(Path.Split('.').LastOrDefault())) return false;

                // Image and plain file are exclusive; both are false for an empty path.
                if (IsImage) return false;

                return true;
            }
        }

        /// <summary>
        /// Имя файла для отображения
        /// </summary>
        public string DisplayName
        {
            get
            {
                var displayName = Name;
                var maxLength = 30;
                var symbolsToPreserve = 12;
                // Names over 30 characters keep the first and last 12 with "..." between, so the
                // result is 27 characters; 30 or fewer are shown whole.
                if (Name != null && Name.Length > maxLength)
                    displayName = Name.Substring(0, symbolsToPreserve) + "..." + Name.Substring(Name.Length - symbolsToPreserve, symbolsToPreserve);

                return displayName;
            }
        }
    }
}
