using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Welnolin.SmartCitySpace.Models
{
    /// <summary>
    /// Сущность «Видеокамера» для использования в разделе «Избранное»
    /// </summary>
    public class CCTVItem : IId, INotifyPropertyChanged
    {
        /// <summary>
        /// URL своего превью
        /// </summary>
        public string ImagePreviewUrl { get; set; }

        /// <summary>
        /// Имя видеокамеры
        /// </summary>
        public string CameraName { get; set; }

        /// <summary>
        /// Идентификатор видеокамеры
        /// </summary>
        public string CameraId { get; set; }

        /// <summary>
        /// Элемент добавлен в «Избранное»?
        /// </summary>
        private bool isFavorite;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool IsFavorite
        {
            get { return isFavorite; }
            set
            {
                isFavorite = value;
                // CallerMemberName fills in "IsFavorite", so bound views refresh.
                OnPropertyChanged();
            }
        }

        //##########################################################################################################################

        /// <summary>
        /// Идентификационный номер (CameraId)
        /// </summary>
        public string Id
        {
           get
            {
                // Id has no setter of its own; it follows CameraId.
                return CameraId;
            }
        }

        /// <summary>
        /// Only IsFavorite raises this event; changes to the other properties are not announced.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
