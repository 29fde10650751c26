/*
 * A Grid-based attachment control whose layout is loaded from its XAML part by
 * InitializeComponent. It exposes three bindable properties: an upload object, a file extension
 * string and a flag for showing only the extension. Each property wrapper reads and writes through
 * GetValue and SetValue, so bindings, styles and code all share one stored value.
 */
using Welnolin.SmartCitySpace.Appeals.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Controls
{
    [ContentProperty("CommunicationId")]
    public partial class AttachmentView : Grid
    {
        /// <summary>
        /// No default value is given, so this reads null until it is bound or set.
        /// </summary>
        public static readonly BindableProperty UplaodFileObjectProperty =
            BindableProperty.Create(nameof(UplaodFileObject), typeof(Appeals.Models.ObjectUploadInfo), typeof(AttachmentView));

        public static readonly BindableProperty FileExtensionProperty =
            BindableProperty.Create(nameof(FileExtension), typeof(string), typeof(AttachmentView), defaultValue: default(string));

        /// <summary>
        /// Reads false until it is set.
        /// </summary>
        public static readonly BindableProperty ShowExtensionOnlyProperty =
            BindableProperty.Create(nameof(ShowExtensionOnly), typeof(bool), typeof(AttachmentView), defaultValue: false);

        public ObjectUploadInfo UplaodFileObject
        {
            get => (Appeals.Models.ObjectUploadInfo)GetValue(UplaodFileObjectProperty);
            set => SetValue(UplaodFileObjectProperty, value);
        }

        public string FileExtension
        {
            get => ((string)GetValue(FileExtensionProperty));
            set => SetValue(FileExtensionProperty, value);
        }

        public bool ShowExtensionOnly
        {
            get => ((bool)GetValue(ShowExtensionOnlyProperty));
            set => SetValue(ShowExtensionOnlyProperty, value);
        }

        public AttachmentView()
        {
            InitializeComponent();
        }
    }
}
