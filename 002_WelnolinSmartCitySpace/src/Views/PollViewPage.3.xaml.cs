using Welnolin.SmartCitySpace.Models;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Welnolin.SmartCitySpace.Helpers.Enums.AppEnums;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PollViewPage : ContentPage
    {
        /// <summary>
        /// Starts as null, so code reading it must check before use.
        /// </summary>
        ObservableCollection<AnswerPolling> listAnswer = null;
        bool isSecondAnsweringModeActive; 

        public PollViewPage()
        {
            // Must run first in the constructor; XAML-named elements stay null until
            // InitializeComponent has built them.
            InitializeComponent();
        }
    }
}
