// The stand-in phone's windows and touch (not Android's window manager): dialogs (app, system
// permission, consent form), popup menus, toasts and snackbars, and the user's taps, typing,
// menu picks, dialog buttons, drawer, preference picks and map taps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.Preference;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using TabLayoutAlias = Google.Android.Material.Tabs.TabLayout;

namespace Android.Phone;

public sealed partial class Phone
{
    // Shown dialogs, oldest first: Dialog objects and permission requests.
    internal List<object> Dialogs { get; } = new List<object>();

    internal AndroidX.AppCompat.Widget.PopupMenu OpenPopup { get; set; }

    object TopDialog => Dialogs.Count == 0 ? null : Dialogs[Dialogs.Count - 1];

    // The views the user can touch now: the top dialog's, or the top activity's.
    View TopWindow
    {
        get
        {
            if (ConsentLibrary.ConsentForm.Current != null || TopDialog is PermissionRequest)
            {
                return null;
            }
            if (TopDialog is Dialog dialog)
            {
                return dialog.ContentView ?? (dialog as AlertDialog)?.View;
            }
            return Top?.ContentView;
        }
    }

    View FindShown(string id, int n)
    {
        var number = IdOf(id);
        var matches = ShownViews(TopWindow).Select(x => x.View).Where(v => v.Id == number).ToList();
        if (matches.Count == 0)
        {
            throw new PhoneException("no view #" + id + " on screen");
        }
        if (n > matches.Count)
        {
            throw new PhoneException("only " + matches.Count + " view(s) #" + id + " on screen");
        }
        return matches[n - 1];
    }

    void Tap(string id, int? n, bool longTap)
    {
        var preference = ShownPreferences().FirstOrDefault(p => p.Key == id);
        if (preference != null)
        {
            TapPreference(preference);
            return;
        }
        var view = FindShown(id, 1);
        if (n != null && ItemOf(view, n.Value) is View item)
        {
            view = item;
        }
        else if (n != null)
        {
            view = FindShown(id, n.Value);
        }
        if (!view.Enabled)
        {
            output.AppendLine("(#" + id + " is disabled: nothing happens)");
            return;
        }
        if (longTap)
        {
            view.PerformLongClick();
            return;
        }
        if (view is TabLayoutAlias tabs && n != null)
        {
            tabs.GetTabAt(n.Value - 1).Select();
            return;
        }
        if (view is EditText)
        {
            view.RequestFocus();
        }
        if (view is Google.Android.Material.TextField.TextInputLayout field)
        {
            field.PerformEndIconClick();
            return;
        }
        if (view.Parent is Google.Android.Material.Button.MaterialButtonToggleGroup group)
        {
            group.Check(view.Id);
        }
        // A touch listener that consumes the touch takes it instead of the click, as on Android.
        if (view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 0, 0, 0)))
        {
            view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 0, 0, 0));
            return;
        }
        var handled = view.PerformClick();
        var grid = view.Parent as GridView;
        for (View v = view; !handled && grid == null && v.Parent is View parent; v = parent)
        {
            if (parent is GridView g)
            {
                grid = g;
                view = v;
            }
        }
        if (!handled && grid != null)
        {
            var index = Enumerable.Range(0, grid.ChildCount).First(i => grid.GetChildAt(i) == view);
            grid.PerformItemClick(view, index, index);
        }
    }

    // Item N of a list, or tab N of a tab bar; null for other views.
    View ItemOf(View list, int n)
    {
        if (list is TabLayoutAlias tabs)
        {
            return n <= tabs.TabCount ? tabs : throw new PhoneException("only " + tabs.TabCount + " tabs");
        }
        if (list is AndroidX.RecyclerView.Widget.RecyclerView || list is GridView)
        {
            var group = (ViewGroup)list;
            return n <= group.ChildCount ? group.GetChildAt(n - 1) : throw new PhoneException("only " + group.ChildCount + " items in #" + IdName(list.Id));
        }
        return null;
    }

    void TypeText(string id, string text)
    {
        if (FindShown(id, 1) is not EditText edit)
        {
            throw new PhoneException("#" + id + " is not an edit box");
        }
        if (!edit.Enabled)
        {
            throw new PhoneException("#" + id + " is disabled");
        }
        edit.RequestFocus();
        edit.Text = text;
    }

    void PickMenu(string id)
    {
        var number = IdOf(id);
        if (OpenPopup?.IsShowing == true)
        {
            if (OpenPopup.Menu.FindItem(number) == null)
            {
                throw new PhoneException("the menu has no item #" + id);
            }
            OpenPopup.PerformItemClick(number);
            return;
        }
        var nav = ShownViews(TopWindow).Select(x => x.View).OfType<Google.Android.Material.Navigation.NavigationView>().FirstOrDefault();
        if (nav != null)
        {
            if (nav.Menu.FindItem(number) == null)
            {
                throw new PhoneException("the drawer has no item #" + id);
            }
            nav.PerformItemSelected(number);
            return;
        }
        var top = Top ?? throw new PhoneException("no app on screen");
        var item = top.OptionsMenu?.FindItem(number) ?? throw new PhoneException("no open menu with item #" + id);
        SelectOptionsItem(top, item);
    }

    void PressButton(string which)
    {
        var type = which switch
        {
            "positive" => Android.Content.DialogButtonType.Positive,
            "negative" => Android.Content.DialogButtonType.Negative,
            "neutral" => Android.Content.DialogButtonType.Neutral,
            _ => throw new PhoneException("usage: button positive|negative|neutral")
        };
        var form = ConsentLibrary.ConsentForm.Current;
        if (form != null)
        {
            if (!ConsentChoices(form).Any(c => c.Button == which))
            {
                throw new PhoneException("the consent form has no " + which + " choice");
            }
            form.Close(which == "positive" ? ConsentLibrary.ConsentStatus.Personalized
                : which == "negative" ? ConsentLibrary.ConsentStatus.NonPersonal : ConsentLibrary.ConsentStatus.Unknown, which == "neutral");
            return;
        }
        switch (TopDialog)
        {
            case PermissionRequest request when which != "neutral":
                Answer(request, which == "positive");
                return;
            case AlertDialog alert when alert.GetButtonText(type) != null:
                alert.PerformButtonClick(type);
                return;
            case null:
                throw new PhoneException("no dialog open");
            default:
                throw new PhoneException("the dialog has no " + which + " button");
        }
    }

    internal static IEnumerable<(string Button, string Text)> ConsentChoices(ConsentLibrary.ConsentForm form)
    {
        if (form.PersonalizedAdsOption)
        {
            yield return ("positive", "Personalised ads");
        }
        if (form.NonPersonalizedAdsOption)
        {
            yield return ("negative", "Non-personalised ads");
        }
        if (form.AdFreeOption)
        {
            yield return ("neutral", "Ad-free version");
        }
    }

    void OpenDrawer()
    {
        var drawer = ShownViews(TopWindow).Select(x => x.View).OfType<AndroidX.DrawerLayout.Widget.DrawerLayout>().FirstOrDefault()
            ?? throw new PhoneException("no drawer on this screen");
        if (drawer.LockMode == AndroidX.DrawerLayout.Widget.DrawerLayout.LockModeLockedClosed)
        {
            output.AppendLine("(the drawer is locked: nothing happens)");
            return;
        }
        drawer.OpenDrawer(AndroidX.Core.View.GravityCompat.Start);
    }

    IEnumerable<Preference> ShownPreferences() =>
        ShownViews(TopWindow).Select(x => x.View).OfType<AndroidX.RecyclerView.Widget.RecyclerView>()
            .Where(r => r.PreferenceOwner != null).SelectMany(r => r.PreferenceOwner.PreferenceManager.Preferences).Where(p => p.Visible);

    void TapPreference(Preference preference)
    {
        if (preference.PerformClick())
        {
            return;
        }
        // The switch flips only after PerformClick and only when it reports the click unhandled;
        // in AndroidX, TwoStatePreference flips in OnClick before the click listener runs,
        // whatever the listener returns.
        if (preference is SwitchPreferenceCompat toggle)
        {
            toggle.Checked = !toggle.Checked;
        }
    }

    void Pick(string id, string value)
    {
        var preference = ShownPreferences().FirstOrDefault(p => p.Key == id);
        switch (preference)
        {
            case ListPreference list:
                var index = Array.FindIndex(list.EntryValues ?? new string[0], v => v == value);
                if (index < 0)
                {
                    index = Array.FindIndex(list.Entries ?? new string[0], e => string.Equals(e, value, StringComparison.OrdinalIgnoreCase));
                }
                list.Value = index >= 0 ? list.EntryValues[index] : throw new PhoneException(id + " has no choice " + value + " (" + string.Join(", ", list.Entries ?? new string[0]) + ")");
                return;
            case SeekBarPreference seek:
                seek.Value = Math.Max(seek.Min, Math.Min(seek.Max, ParseInt(value)));
                return;
            case SwitchPreferenceCompat toggle:
                toggle.Checked = value == "on" || value == "true";
                return;
            case null:
                break;
            default:
                throw new PhoneException(id + " has nothing to pick");
        }
        if (FindShown(id, 1) is SeekBar bar)
        {
            bar.SetProgressFromUser(ParseInt(value));
            return;
        }
        throw new PhoneException("#" + id + " has nothing to pick");
    }

    static int ParseInt(string value) =>
        int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : throw new PhoneException("not a number: " + value);

    void MapClick(double lat, double lng)
    {
        var map = ShownViews(TopWindow).Select(x => x.View).OfType<Android.Gms.Maps.SupportMapFragment.MapSurface>().FirstOrDefault()
            ?? throw new PhoneException("no map on screen");
        map.Map.PerformMapClick(new Android.Gms.Maps.Model.LatLng(lat, lng));
    }
}
