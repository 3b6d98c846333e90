// The stand-in phone's screen (not Android's renderer): the top window as text, one view a line,
// with only what the app and its layouts set.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Preference;
using AndroidX.RecyclerView.Widget;
using DrawerLayoutX = AndroidX.DrawerLayout.Widget.DrawerLayout;

namespace Android.Phone;

public sealed partial class Phone
{
    // Views that are on screen under root, with their depth: visible ones, the current pager
    // page, a drawer only while open.
    internal IEnumerable<(View View, int Depth)> ShownViews(View root, int depth = 0)
    {
        if (root == null || root.Visibility != ViewStates.Visible)
        {
            yield break;
        }
        yield return (root, depth);
        foreach (var child in ShownChildren(root))
        {
            foreach (var shown in ShownViews(child, depth + 1))
            {
                yield return shown;
            }
        }
    }

    static IEnumerable<View> ShownChildren(View view)
    {
        if (view is AndroidX.ViewPager2.Widget.ViewPager2 pager)
        {
            return pager.CurrentPage == null ? Enumerable.Empty<View>() : new[] { pager.CurrentPage };
        }
        if (view is not ViewGroup group)
        {
            return Enumerable.Empty<View>();
        }
        var children = Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt);
        if (view is DrawerLayoutX drawer)
        {
            // Any child with a gravity counts as a drawer and is shown only while the Start drawer
            // is open, so an End drawer follows the Start drawer here; DrawerLayout tracks each
            // gravity on its own.
            children = children.Where(c => c.LayoutGravity == null || drawer.IsDrawerOpen(AndroidX.Core.View.GravityCompat.Start));
        }
        return children;
    }

    string PrintScreen()
    {
        var text = new StringBuilder();
        var top = ProcessRunning ? Top : null;
        if (top == null)
        {
            text.AppendLine("home screen");
        }
        else
        {
            var night = AppCompatDelegate.DefaultNightMode switch
            {
                AppCompatDelegate.ModeNightNo => "light",
                AppCompatDelegate.ModeNightYes => "dark",
                AppCompatDelegate.ModeNightFollowSystem => "system",
                _ => "unspecified"
            };
            text.AppendLine("[" + top.GetType().Name + "] theme: " + night);
            Print(text, top.ContentView, 0);
            foreach (var dialog in Dialogs)
            {
                text.AppendLine("dialog:");
                PrintDialog(text, dialog);
            }
            if (ConsentLibrary.ConsentForm.Current is ConsentLibrary.ConsentForm form)
            {
                text.AppendLine("dialog: consent form (privacy policy " + form.PrivacyUrl + ")");
                text.AppendLine("  " + string.Join(" ", ConsentChoices(form).Select(c => "[" + c.Button + " " + Quote(c.Text) + "]")));
            }
            if (OpenPopup?.IsShowing == true)
            {
                text.AppendLine("menu:");
                PrintMenu(text, OpenPopup.Menu, 1);
            }
        }
        lock (shown)
        {
            shown.ForEach(line => text.AppendLine(line));
            shown.Clear();
        }
        return text.ToString();
    }

    string Label(Activity activity) =>
        Package.String(activity.GetType().GetCustomAttribute<ActivityAttribute>()?.Label) ?? Package.Label;

    void PrintDialog(StringBuilder text, object dialog)
    {
        switch (dialog)
        {
            case PermissionRequest request:
                var what = request.Permissions.Any(p => p.Contains("LOCATION")) ? "access this device's location"
                    : request.Permissions.Any(p => p.Contains("STORAGE")) ? "access photos, media and files on your device"
                    : "use " + string.Join(", ", request.Permissions);
                text.AppendLine("  " + Quote("Allow " + Package.Label + " to " + what + "?"));
                text.AppendLine("  [positive \"Allow\"] [negative \"Deny\"]");
                break;
            case AndroidX.AppCompat.App.AlertDialog alert:
                if (alert.Title != null)
                {
                    text.AppendLine("  title " + Quote(alert.Title));
                }
                if (alert.Message != null)
                {
                    text.AppendLine("  message " + Quote(alert.Message));
                }
                Print(text, alert.ContentView ?? alert.View, 1);
                var buttons = new[] { ("positive", Android.Content.DialogButtonType.Positive), ("negative", Android.Content.DialogButtonType.Negative), ("neutral", Android.Content.DialogButtonType.Neutral) }
                    .Where(b => alert.GetButtonText(b.Item2) != null).Select(b => "[" + b.Item1 + " " + Quote(alert.GetButtonText(b.Item2)) + "]");
                text.AppendLine("  " + string.Join(" ", buttons));
                break;
            case Dialog plain:
                Print(text, plain.ContentView, 1);
                break;
        }
    }

    void PrintMenu(StringBuilder text, IMenu menu, int depth)
    {
        // Every item is printed, including items set invisible, whereas an Android menu leaves
        // invisible items out.
        for (var i = 0; i < menu.Size(); i++)
        {
            var item = (MenuItem)menu.GetItem(i);
            text.Append(' ', depth * 2).AppendLine("#" + IdName(item.ItemId) + " " + Quote(item.Title));
        }
    }

    void Print(StringBuilder text, View view, int depth)
    {
        if (view == null || view.Visibility != ViewStates.Visible)
        {
            return;
        }
        var line = Describe(view, out var plain);
        if (!plain)
        {
            text.Append(' ', depth * 2).AppendLine(line);
            depth++;
        }
        if (view is RecyclerView preferences && preferences.PreferenceOwner != null)
        {
            var shownPreferences = preferences.PreferenceOwner.PreferenceManager.Preferences.Where(p => p.Visible);
            foreach (var preference in shownPreferences)
            {
                text.Append(' ', depth * 2).AppendLine(Describe(preference));
            }
            return;
        }
        if (view is Google.Android.Material.Navigation.NavigationView nav)
        {
            PrintMenu(text, nav.Menu, depth);
        }
        if (view is RecyclerView || view is GridView || view is ListView)
        {
            var group = (ViewGroup)view;
            for (var i = 0; i < group.ChildCount; i++)
            {
                var item = group.GetChildAt(i);
                if (item.Visibility == ViewStates.Visible)
                {
                    text.Append(' ', depth * 2).AppendLine("[" + (i + 1) + "] " + Describe(item, out _));
                    foreach (var child in ShownChildren(item))
                    {
                        Print(text, child, depth + 1);
                    }
                }
            }
            return;
        }
        foreach (var child in ShownChildren(view))
        {
            Print(text, child, depth);
        }
    }

    static string Quote(string text) => "\"" + (text ?? "").Replace("\n", "\\n") + "\"";

    string Describe(View view, out bool plain)
    {
        var parts = new List<string> { view.GetType().Name };
        if (view.Id != -1 && view.Id != 0)
        {
            parts.Add("#" + IdName(view.Id));
        }
        var shown = parts.Count;
        switch (view)
        {
            case AndroidX.AppCompat.Widget.Toolbar toolbar:
                DescribeToolbar(toolbar, parts);
                break;
            case TextView textView:
                if (textView.Text.Length > 0)
                {
                    parts.Add(Quote(textView.Text));
                }
                else if (!string.IsNullOrEmpty(textView.Hint))
                {
                    parts.Add("hint " + Quote(textView.Hint));
                }
                break;
            case Google.Android.Material.TextField.TextInputLayout field:
                if (!string.IsNullOrEmpty(field.Hint))
                {
                    parts.Add("hint " + Quote(field.Hint));
                }
                if (!string.IsNullOrEmpty(field.Error))
                {
                    parts.Add("error " + Quote(field.Error));
                }
                break;
            case ImageView image when image.Drawable != null:
                var drawable = image.Drawable;
                if (drawable.ResourceId != 0)
                {
                    parts.Add("(" + (Package.Name(drawable.ResourceId) ?? "android:0x" + drawable.ResourceId.ToString("x")) + ")");
                }
                if ((drawable.Tint ?? (drawable.ColorFilter as Android.Graphics.PorterDuffColorFilter)?.Color ?? (drawable.ColorFilter as Android.Graphics.BlendModeColorFilter)?.Color) is int tint)
                {
                    parts.Add("tint " + new Android.Graphics.Color(tint));
                }
                if (drawable.Alpha != 255)
                {
                    parts.Add("alpha " + drawable.Alpha);
                }
                break;
            case SeekBar seek:
                parts.Add(seek.Progress + "/" + seek.Max);
                break;
            case ProgressBar:
                parts.Add("(busy)");
                break;
            case Google.Android.Material.Tabs.TabLayout tabs:
                parts.Add(string.Concat(Enumerable.Range(0, tabs.TabCount).Select(i => tabs.GetTabAt(i).IsSelected ? "●" : "○")));
                break;
            case Android.Gms.Ads.AdView ad:
                parts.Add(ad.IsLoaded ? "(ad banner)" : "(ad loading)");
                break;
            case Android.Gms.Maps.SupportMapFragment.MapSurface map:
                var camera = map.Map.CameraTarget;
                parts.Add(camera == null ? "(map)" : FormattableString.Invariant($"(map at {camera.Latitude}, {camera.Longitude} zoom {map.Map.CameraZoom})"));
                parts.AddRange(map.Map.Markers.Select(m => FormattableString.Invariant($"marker {m.Position?.Latitude}, {m.Position?.Longitude}")));
                break;
            case Google.Android.Material.AppBar.CollapsingToolbarLayout collapsing when collapsing.Title != null:
                parts.Add(Quote(collapsing.Title));
                break;
        }
        if (view is CompoundButton compound)
        {
            parts.Add(compound.Checked ? "[x]" : "[ ]");
        }
        else if (view.Parent is Google.Android.Material.Button.MaterialButtonToggleGroup group && group.CheckedButtonId == view.Id)
        {
            parts.Add("[x]");
        }
        if (!view.Enabled)
        {
            parts.Add("disabled");
        }
        if (view is TextView colored && colored.TextColor is Android.Graphics.Color color)
        {
            parts.Add("color " + color);
        }
        if (view.BackgroundColor is Android.Graphics.Color background)
        {
            parts.Add("background " + background);
        }
        if (view is AndroidX.CardView.Widget.CardView card && card.CardColorSet)
        {
            parts.Add("card " + new Android.Graphics.Color(card.CardBackgroundColor.DefaultColor));
        }
        if (view.ContentDescription != null && parts.Count == shown)
        {
            parts.Add(Quote(view.ContentDescription));
        }
        plain = parts.Count == 1;
        return string.Join(" ", parts);
    }

    void DescribeToolbar(AndroidX.AppCompat.Widget.Toolbar toolbar, List<string> parts)
    {
        if (Top is not AppCompatActivity activity || activity.SupportActionBar?.Toolbar != toolbar)
        {
            return;
        }
        var bar = activity.SupportActionBar;
        parts.Add(Quote(bar.Title ?? Label(activity)));
        var toggle = ShownViews(activity.ContentView).Select(x => x.View).OfType<DrawerLayoutX>().Select(d => d.Toggle).FirstOrDefault(t => t != null);
        if (toggle != null && toggle.DrawerIndicatorEnabled)
        {
            parts.Add("[≡]");
        }
        else if (bar.DisplayHomeAsUpEnabled)
        {
            parts.Add("[←]");
        }
        var menu = activity.OptionsMenu;
        if (menu != null && menu.Size() > 0)
        {
            // All options items are listed together; an Android toolbar splits them between action
            // icons and its overflow menu and leaves invisible ones out.
            parts.Add("menu: " + string.Join(", ", Enumerable.Range(0, menu.Size()).Select(i => "#" + IdName(menu.GetItem(i).ItemId) + " " + Quote(((MenuItem)menu.GetItem(i)).Title))));
        }
    }

    string Describe(Preference preference)
    {
        var parts = new List<string> { preference.GetType().Name, "#" + preference.Key, Quote(preference.Title) };
        if (preference.Summary != null)
        {
            parts.Add(Quote(preference.Summary));
        }
        if (preference is SwitchPreferenceCompat toggle)
        {
            parts.Add(toggle.Checked ? "[x]" : "[ ]");
        }
        if (preference is SeekBarPreference seek)
        {
            parts.Add(seek.Value + "/" + seek.Max);
        }
        return string.Join(" ", parts);
    }
}
