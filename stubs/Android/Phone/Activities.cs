// The stand-in phone's activity manager (not Android's): the task's activity stack and the
// lifecycles it runs, intents, broadcasts to receivers, launcher and shortcuts, runtime
// permissions, the options menu, Back and Up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;

namespace Android.Phone;

public sealed partial class Phone
{
    // The task's activities, bottom first.
    internal List<Activity> Activities { get; } = new List<Activity>();

    internal Activity Top => Activities.Count == 0 ? null : Activities[Activities.Count - 1];

    // From the launcher icon (shortcut null) or a static launcher shortcut, which starts its
    // intent in a cleared task.
    void LaunchApp(string shortcut)
    {
        if (!ProcessRunning)
        {
            StartProcess();
        }
        ReturnFromHome();
        var launcher = Package.Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
            ?? throw new PhoneException("the app has no MainLauncher activity");
        if (shortcut == null)
        {
            var top = Top;
            Ui.Post(() =>
            {
                if (top == null)
                {
                    Launch(launcher, new Intent(Application.Context, launcher).SetAction("android.intent.action.MAIN"));
                }
                else if (top.PhoneState < Resumed)
                {
                    BringUp(top);
                }
            });
            return;
        }
        var file = "Resources/" + launcher.GetCustomAttributes<MetaDataAttribute>().FirstOrDefault(m => m.Name == "android.app.shortcuts")?.Resource?.TrimStart('@') + ".xml";
        var target = (Package.Has(file) ? Package.Xml(file) : throw new PhoneException("no launcher shortcuts file " + file)).Root.Elements("shortcut")
            .FirstOrDefault(s => (string)s.Attribute(AppPackage.AndroidNs + "shortcutId") == shortcut)?.Element("intent") ?? throw new PhoneException("no launcher shortcut " + shortcut);
        var name = (string)target.Attribute(AppPackage.AndroidNs + "targetClass");
        var type = Package.FindType(name ?? "") ?? throw new PhoneException("the shortcut's activity " + name + " is not in the app");
        var intent = new Intent(Application.Context, type).SetAction((string)target.Attribute(AppPackage.AndroidNs + "action"));
        Ui.Post(() =>
        {
            foreach (var old in Activities.ToArray().Reverse())
            {
                Pause(old);
                Activities.Remove(old);
                Stop(old);
                Destroy(old);
            }
            Launch(type, intent);
        });
    }

    // An explicit intent starts its activity after the current UI work; any other is printed.
    internal void StartActivity(Intent intent)
    {
        // An intent with no component is only printed and then dropped, unlike Android, which
        // resolves an implicit intent to a matching activity or a chooser and throws
        // ActivityNotFoundException when none matches.
        if (intent.Component == null)
        {
            var extras = intent.Extras;
            Note(string.Join(" ", new[] { "intent action=" + intent.Action, intent.Data == null ? null : "data=" + intent.Data, intent.Type == null ? null : "type=" + intent.Type }
                .Concat(extras?.KeySet().Select(k => k + "=" + (extras.Get(k) is Array a ? "[" + string.Join(", ", a.Cast<object>()) + "]" : extras.Get(k))) ?? new string[0])
                .Where(x => x != null)));
            return;
        }
        var type = intent.Component.Type ?? Package.FindType(intent.Component.ClassName);
        if (type == null || !typeof(Activity).IsAssignableFrom(type))
        {
            throw new InvalidOperationException("Unable to find explicit activity class {" + intent.Component.PackageName + "/" + intent.Component.ClassName + "}; have you declared this activity?");
        }
        Ui.Post(() =>
        {
            ReturnFromHome();
            Launch(type, intent);
        });
    }

    void Launch(Type type, Intent intent)
    {
        var below = Top;
        if (below != null)
        {
            Pause(below);
        }
        // A singleTop activity already on top is resumed again without onNewIntent, so it never
        // receives the new intent, unlike Android, which delivers the intent through onNewIntent.
        if (below?.GetType() == type && type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == LaunchMode.SingleTop)
        {
            BringUp(below);
            return;
        }
        var activity = (Activity)Inflater.Invoke(() => Activator.CreateInstance(type));
        activity.Intent = intent;
        Activities.Add(activity);
        activity.PhoneState = Created;
        // onCreate always gets null saved state here, unlike Android, which passes the saved
        // Bundle when it recreates an activity.
        activity.OnCreate(null);
        if (activity.IsFinishing)
        {
            // finish() in onCreate goes straight to onDestroy.
            Activities.Remove(activity);
            Destroy(activity);
        }
        else
        {
            BringUp(activity);
        }
        if (below != null)
        {
            if (Top == below)
            {
                BringUp(below);
            }
            else
            {
                Stop(below);
            }
        }
    }

    const int Created = 1;
    const int Started = 2;
    const int Resumed = 3;

    void BringUp(Activity activity)
    {
        if (activity.PhoneState == Created)
        {
            activity.PhoneState = Started;
            DispatchState(activity);
            activity.OnStart();
        }
        activity.PhoneState = Resumed;
        activity.OnResume();
        DispatchState(activity);
        // The options menu is made when the window is first drawn.
        Ui.Post(() =>
        {
            if (activity.PhoneState == Resumed && activity.OptionsMenu == null)
            {
                activity.OnCreateOptionsMenu(activity.OptionsMenu = new Menu());
            }
        });
    }

    // Fragments go down with their activity before its own callback.
    void Pause(Activity activity) => Lower(activity, Resumed, a => a.OnPause());

    void Stop(Activity activity) => Lower(activity, Started, a => a.OnStop());

    void Lower(Activity activity, int from, Action<Activity> callback)
    {
        if (activity.PhoneState == from)
        {
            activity.PhoneState = from - 1;
            DispatchState(activity);
            callback(activity);
        }
    }

    void Destroy(Activity activity)
    {
        activity.PhoneState = 0;
        DispatchState(activity);
        activity.OnDestroy();
        ActivityEnded(activity);
        Dialogs.RemoveAll(d => d is Dialog dialog && dialog.Context == activity);
    }

    internal void Finish(Activity activity) => Ui?.Post(() =>
    {
        if (Activities.Contains(activity))
        {
            var wasTop = activity == Top;
            Pause(activity);
            Activities.Remove(activity);
            if (wasTop && Top != null)
            {
                BringUp(Top);
            }
            Stop(activity);
            Destroy(activity);
        }
    });

    // An explicit broadcast is delivered later on the UI thread to a new receiver object.
    internal void SendBroadcast(Intent intent)
    {
        // Only a broadcast with an explicit component reaches a receiver, and any other is dropped
        // silently, unlike Android, which also delivers implicit broadcasts to receivers
        // registered at runtime for a matching filter.
        var type = intent.Component == null ? null : intent.Component.Type ?? Package.FindType(intent.Component.ClassName);
        if (type != null && typeof(BroadcastReceiver).IsAssignableFrom(type))
        {
            Ui.Post(() => ((BroadcastReceiver)Inflater.Invoke(() => Activator.CreateInstance(type))).OnReceive(Application.Context, intent));
        }
    }

    // A runtime permission request: the system dialog the user answers.
    internal sealed record PermissionRequest(Activity Activity, Fragment Fragment, string[] Permissions, int RequestCode);

    // Permissions the manifest does not declare are denied without asking.
    internal void RequestPermissions(Activity activity, Fragment fragment, string[] permissions, int requestCode) => Ui.Post(() =>
    {
        var request = new PermissionRequest(activity, fragment, permissions, requestCode);
        if (permissions.All(p => IsGranted(p) || !Package.Permissions.Contains(p)))
        {
            Answer(request, false);
        }
        else
        {
            // The system's permission dialog is an activity over the app's, which pauses.
            Dialogs.Add(request);
            Pause(activity);
        }
    });

    void Answer(PermissionRequest request, bool allow)
    {
        Dialogs.Remove(request);
        if (allow)
        {
            Grant(request.Permissions.Where(Package.Permissions.Contains));
        }
        var results = request.Permissions.Select(p => IsGranted(p) ? Permission.Granted : Permission.Denied).ToArray();
        if (request.Fragment != null)
        {
            request.Fragment.OnRequestPermissionsResult(request.RequestCode, request.Permissions, results);
        }
        else
        {
            request.Activity.OnRequestPermissionsResult(request.RequestCode, request.Permissions, results);
        }
        if (request.Activity == Top && request.Activity.PhoneState == Started)
        {
            BringUp(request.Activity);
        }
    }

    // The activity first, then its fragments with an options menu; an unhandled Home is Up.
    void SelectOptionsItem(Activity activity, IMenuItem item)
    {
        if (!activity.OnOptionsItemSelected(item)
            && !(activity is FragmentActivity host && AddedFragments(host.SupportFragmentManager).Any(f => f.HasOptionsMenu && f.PhoneState == FragmentResumed && f.OnOptionsItemSelected(item)))
            && item.ItemId == Android.Resource.Id.Home && activity is AppCompatActivity compat && compat.SupportActionBar?.DisplayHomeAsUpEnabled == true)
        {
            compat.OnSupportNavigateUp();
        }
    }

    void Up() => SelectOptionsItem(Top ?? throw new PhoneException("no app on screen"), new MenuItem(Android.Resource.Id.Home, "Up"));

    // Back closes a dialog, menu or drawer first, else goes to the activity.
    void PressBack()
    {
        if (ConsentLibrary.ConsentForm.Current != null)
        {
            throw new PhoneException("the consent form has no Back; choose with button positive|negative|neutral");
        }
        var top = Top ?? throw new PhoneException("the home screen: nothing to go back from");
        var drawer = ShownViews(top.ContentView).Select(x => x.View).OfType<AndroidX.DrawerLayout.Widget.DrawerLayout>().FirstOrDefault(d => d.IsDrawerOpen(AndroidX.Core.View.GravityCompat.Start));
        if (TopDialog is PermissionRequest request)
        {
            Answer(request, false);
        }
        else if (TopDialog is Dialog dialog)
        {
            dialog.Cancel();
        }
        else if (OpenPopup?.IsShowing == true)
        {
            OpenPopup.Dismiss();
        }
        else if (drawer != null)
        {
            drawer.CloseDrawer(AndroidX.Core.View.GravityCompat.Start);
        }
        else
        {
            top.OnBackPressed();
        }
    }
}
