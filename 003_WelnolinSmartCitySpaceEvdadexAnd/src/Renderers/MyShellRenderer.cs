/*
 * Registers a custom Shell renderer for AppShell on Android whose only change is to supply its own
 * bottom navigation appearance tracker. On each SetAppearance, the tracker captures the bar's
 * original colour list once. It then builds a disabled, checked and default colour state list from
 * the Shell's effective tab bar colours and applies it to item text and icons. It also copies the
 * notifications accent flag and title from AppShell into static fields on the renderer, and uses
 * them to tint and retitle the second menu item. ResetAppearance puts back the captured list and a
 * white background.
 */
using Android.Content;
using Android.Views;
using Google.Android.Material.BottomNavigation;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Welnolin.SmartCitySpace.AppShell), typeof(Welnolin.SmartCitySpace.Evdadex.Android.Renderers.MyShellRenderer))]

namespace Welnolin.SmartCitySpace.Evdadex.Android.Renderers;

public class MyShellRenderer : Xamarin.Forms.Platform.Android.ShellRenderer
{
    public MyShellRenderer(Context context) : base(context)
    {
    }
    /// <summary>
    /// Holds the tracker most recently created; each call to CreateBottomNavViewAppearanceTracker
    /// replaces it.
    /// </summary>
    MyShellBottomNavViewAppearanceTracker _tracker;
    protected override Xamarin.Forms.Platform.Android.IShellBottomNavViewAppearanceTracker CreateBottomNavViewAppearanceTracker(ShellItem shellItem)
    {
        this._tracker = new MyShellBottomNavViewAppearanceTracker(this, shellItem);
        return this._tracker;
    }
    /// <summary>
    /// Shared static state that SetAppearance overwrites from AppShell before reading, so these
    /// initial values are seen only before the first appearance is applied.
    /// </summary>
    static internal string notificationTitle= "Уведомления";
    static internal bool isAccent = false;
}


public class MyShellBottomNavViewAppearanceTracker : Xamarin.Forms.Platform.Android.ShellBottomNavViewAppearanceTracker
{
    /// <summary>
    /// Colours the bar had before customization, captured on the first SetAppearance; used by
    /// ResetAppearance and as the fallback for colours left at Default.
    /// </summary>
    private global::Android.Content.Res.ColorStateList _defaultList;
    private global::Android.Content.Res.ColorStateList _colorStateList;
    public MyShellBottomNavViewAppearanceTracker(Xamarin.Forms.Platform.Android.IShellContext shellContext, ShellItem shellItem) : base(shellContext, shellItem)
    {
    }
    protected override void SetBackgroundColor(BottomNavigationView bottomView, Xamarin.Forms.Color color)
    {
        base.SetBackgroundColor(bottomView, color);
    }

    public override void ResetAppearance(BottomNavigationView bottomView)
    {
        // Before any SetAppearance the list is still null, so only the background is reset.
        if (null != _defaultList)
        {
            bottomView.ItemTextColor = _defaultList;
            bottomView.ItemIconTintList = _defaultList;
        }
        SetBackgroundColor(bottomView, Xamarin.Forms.Color.White);
    }

    public override void SetAppearance(BottomNavigationView bottomView, Xamarin.Forms.IShellAppearanceElement appearance)
    {
        var tabBarBackgroundColor = appearance.EffectiveTabBarBackgroundColor;
        var tabBarForegroundColor = appearance.EffectiveTabBarForegroundColor;
        var tabBarDisabledColor = appearance.EffectiveTabBarDisabledColor;
        var tabBarUnselectedColor = appearance.EffectiveTabBarUnselectedColor;
        var tabBarTitleColor = appearance.EffectiveTabBarTitleColor;

        // Captured once and then kept. The int overload used as the last fallback doesn't read
        // _defaultList, so it works while that field is still null.
        if (null == _defaultList)
            _defaultList = bottomView.ItemTextColor ?? bottomView.ItemIconTintList ?? MakeColorStateList(tabBarTitleColor.ToAndroid().ToArgb(), tabBarDisabledColor.ToAndroid().ToArgb(), tabBarUnselectedColor.ToAndroid().ToArgb());
        MyShellRenderer.isAccent=AppShell.IsNotificationsAccent;
        MyShellRenderer.notificationTitle=AppShell.NotificationsTitle;
        // The Color overload falls back to _defaultList for any colour left at Default, which is
        // why the capture above must run first.
        _colorStateList = MakeColorStateList(tabBarTitleColor, tabBarDisabledColor, tabBarUnselectedColor);
        bottomView.ItemTextColor = _colorStateList;
        bottomView.ItemIconTintList = _colorStateList;


        SetBackgroundColor(bottomView, tabBarBackgroundColor);

        var menu = bottomView.Menu;
        // Index 1 is touched only when the menu has at least two items.
        if (menu.Size() > 1) {
            //the second item is the Notifications
            var item = menu.GetItem(1);
            // Accented: the icon gets a single foreground tint plus a SrcIn colour filter of the
            // same colour, so it shows the foreground colour whatever its state.
            if (MyShellRenderer.isAccent) {
                var colorList = MakeColorStateList(tabBarForegroundColor, tabBarDisabledColor, tabBarUnselectedColor);
                item.Icon.SetTintList(colorList);
                item.Icon.SetTint(tabBarForegroundColor.ToAndroid().ToArgb());
                setColorFilter(item.Icon, tabBarForegroundColor.ToAndroid());
                item.Icon.SetTintMode(global::Android.Graphics.PorterDuff.Mode.SrcIn);

            } else {
                // Restores the captured list and drops the accent's colour filter, which would
                // otherwise win over it, so a previously accented icon returns to normal tinting.
                item.Icon.ClearColorFilter();
                item.Icon.SetTintList(_defaultList);
                item.Icon.ClearColorFilter();
            }
            // Runs in both branches, so the title always follows AppShell.NotificationsTitle.
            item.SetTitle(MyShellRenderer.notificationTitle);
        }
    }
    /// <summary>
    /// Each Default colour is looked up in _defaultList. Disabled uses the not-enabled state with
    /// gray as fallback, checked uses the checked state with black, and unselected uses the empty
    /// state set. For example, a Default title with red disabled yields the captured checked colour
    /// and red.
    /// </summary>
    global::Android.Content.Res.ColorStateList MakeColorStateList(Xamarin.Forms.Color titleColor, Xamarin.Forms.Color disabledColor, Xamarin.Forms.Color unselectedColor)
    {
        int disabledColorInt = disabledColor.IsDefault
            ? _defaultList.GetColorForState(new[] { -global::Android.Resource.Attribute.StateEnabled }, global::Android.Graphics.Color.Gray)
            : disabledColor.ToAndroid().ToArgb();

        int titleColorInt = titleColor.IsDefault
            ? _defaultList.GetColorForState(new[] { global::Android.Resource.Attribute.StateChecked }, global::Android.Graphics.Color.Black)
            : titleColor.ToAndroid().ToArgb();

        int defaultColor = unselectedColor.IsDefault
            ? _defaultList.GetColorForState(new int[] { }, global::Android.Graphics.Color.Black)
            : unselectedColor.ToAndroid().ToArgb();

        return MakeColorStateList(titleColorInt, disabledColorInt, defaultColor);
    }

    global::Android.Content.Res.ColorStateList MakeColorStateList(int titleColorInt, int disabledColorInt, int defaultColor)
    {
        // Order matters because ColorStateList uses the first matching entry. A checked, enabled
        // item fails the not-enabled entry and matches the checked one, so it gets titleColorInt.
        // A disabled item gets disabledColorInt even when checked, and the empty set catches every
        // other item.
        int[][] states =
            [[-global::Android.Resource.Attribute.StateEnabled],        // Disabled
             [global::Android.Resource.Attribute.StateChecked],         // Checked
             []];                                                       // Default


        int[] colors =
                    [
                disabledColorInt,   // Disabled
                titleColorInt,      // Checked
                defaultColor        // Default
                    ];

        return new global::Android.Content.Res.ColorStateList(states, colors);
    }
    /// <summary>
    /// SrcIn keeps the drawable's alpha and replaces its colour with the given one.
    /// </summary>
    public static void setColorFilter(global::Android.Graphics.Drawables.Drawable drawable, global::Android.Graphics.Color color)
    {
        setColorFilter(drawable, color, global::Android.Graphics.PorterDuff.Mode.SrcIn);
    }
    public static void setColorFilter(global::Android.Graphics.Drawables.Drawable drawable, global::Android.Graphics.Color color , global::Android.Graphics.PorterDuff.Mode mode)
    {
        drawable.SetColorFilter(color,mode);
    }

}
