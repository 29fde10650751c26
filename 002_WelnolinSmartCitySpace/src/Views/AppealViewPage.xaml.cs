/*
 * Shows one appeal and its list of items, opened through Shell navigation with the appeal
 * identifier passed in the "id" query parameter. On first appearance with no binding context, it
 * fetches the appeal from the registered IAppealWebWork service, wraps it in a new AppealViewModel
 * and binds that. On later appearances it reuses the existing context. Adding items, showing the
 * last item and refreshing an empty list all end in scrolling the list to its last item.
 */
using Welnolin.SmartCitySpace.Localization;
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.ViewModels;
using Welnolin.SmartCitySpace.WebWork;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(ObjectId), "id")]
    public partial class AppealViewPage : ContentPage
    {
        public string ObjectId { get; set; }
        public AppealViewModel viewModel { get; set; }

        public AppealViewPage()
        {
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            if (BindingContext == null)
            {
                if (!string.IsNullOrWhiteSpace(ObjectId))
                {
                    Models.Appeal appeal = null;
                    try
                    {
                        appeal = await DependencyService.Get<IAppealWebWork>().GetAppealAsync(ObjectId);

                    }
                    catch (Exception ex)
                    {
                        App.RegisterException(ex);
                    }
                    // A failed fetch, which is logged by App.RegisterException, and a null result
                    // both end here. The page shows an alert and pops itself before any view model
                    // is created.
                    if (appeal == null)
                    {
                        await DisplayAlert("Alert", "No data", "OK");
                        await Shell.Current.Navigation.PopAsync();
                        return;
                    }
                    viewModel = new AppealViewModel();
                    viewModel.Appeal = appeal;

                    BindingContext = viewModel;
                }
            }
            else
            {
                viewModel = (AppealViewModel)BindingContext;
            }


            viewModel.Items.CollectionChanged += Items_CollectionChanged;

            if (viewModel.Items.Count <= 0)
            {
                await viewModel.RefreshAsync();
            }
            base.OnAppearing();
        }

        private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                ScrollToEnd();
            }
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            viewModel = (AppealViewModel)BindingContext;
            await DisplayAlert("Действие", viewModel.Appeal.Subject, "OK");
        }

        private void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
            Navigation.PopAsync();
            Navigation.PopToRootAsync();
        }

        private void List_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var lastIndex = e.ItemIndex;

            // The subtraction is nullable, so a missing view model or item list gives null, and
            // the comparison below is then false. For example, with 5 items count is 4, so only
            // the item at index 4 starts the scroll.
            var count = viewModel?.Items?.Count - 1;

            if (lastIndex == count)
            {
                ScrollToEnd();
            }
        }

        private void ScrollToEnd()
        {
            var last = viewModel?.Items?.LastOrDefault();
            // MakeVisible scrolls only as far as needed to bring the last item into view, with no
            // animation.
            list.ScrollTo(last, position: ScrollToPosition.MakeVisible, animated: false);
        }
    }
}
