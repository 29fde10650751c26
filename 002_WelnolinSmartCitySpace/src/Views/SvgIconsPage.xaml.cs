/*
 * Builds a preview of each SVG menu icon in both its Light and Dark themes, each shown as a
 * caption label followed by a 100×100 image. Light versions go into LightStack and Dark versions
 * into DarkStack. The resource path comes from App.GetResource(name, theme), and the assembly is
 * loaded from the name returned by App.GetResourceAssembly.
 */
using System.Reflection;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnolin.SmartCitySpace.Views
{
    public partial class SvgIconsPage : ContentPage
    {
        string[] icons = new string[]
        {
            "AppealMenuIcon.svg",
            "MeterInfoMenuIcon.svg",
            "PayMenuIcon.svg",
            "NewsMenuIcon.svg",
            "PollMenuIcon.svg",
            "ProblemRequestMenuIcon.svg",
            "VideoMenuIcon.svg"
        };
        public SvgIconsPage()
        {
            InitializeComponent();

            Init();
        }

        void Init()
        {
            // Each icon adds one entry to both stacks, so the two stacks stay in the same order.
            foreach (var icon in icons)
            {
                CreateIcon(icon, "Light", LightStack);
                CreateIcon(icon, "Dark", DarkStack);
            }
        }

        void CreateIcon(string name, string theme, StackLayout stackLayout)
        {
            Label labelIcon = new Label();
            SvgCachedImage icon = new SvgCachedImage();

            labelIcon = new Label();
            // No separator is added, so "PayMenuIcon.svg" with "Light" gives the caption
            // "PayMenuIcon.svgLight".
            labelIcon.Text = name + theme;
            stackLayout.Children.Add(labelIcon);

            icon = new SvgCachedImage();
            icon.WidthRequest = 100;
            icon.HeightRequest = 100;
            // The resource path and assembly are resolved again for every icon and theme.
            icon.Source = SvgImageSource.FromResource($"{App.GetResource(name, theme)}", Assembly.Load(App.GetResourceAssembly()));
            stackLayout.Children.Add(icon);
        }
    }
}
