// The stand-in phone's fragment host (not AndroidX's FragmentManager): moves fragments through
// their lifecycle with their activity or parent, runs committed transactions and the back stack,
// places fragments named in layouts, and shows DialogFragments.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.Preference;

namespace Android.Phone;

public sealed partial class Phone
{
    // Fragment states: 0 none, 1 created, 2 view created, 3 started, 4 resumed.
    internal const int FragmentResumed = 4;

    readonly Stack<Fragment> creatingView = new Stack<Fragment>();

    static int ManagerState(FragmentManager manager)
    {
        if (manager.Parent != null)
        {
            return manager.Parent.PhoneState;
        }
        return manager.Activity == null ? 0 : new[] { 0, 1, 3, 4 }[manager.Activity.PhoneState];
    }

    internal static IEnumerable<Fragment> AddedFragments(FragmentManager manager) =>
        manager.Fragments.ToArray().SelectMany(f => f.ChildManagerOrNull == null ? new[] { f } : new[] { f }.Concat(AddedFragments(f.ChildManagerOrNull)));

    void DispatchState(Activity activity)
    {
        if (activity is FragmentActivity host)
        {
            Dispatch(host.SupportFragmentManager);
        }
    }

    void Dispatch(FragmentManager manager)
    {
        foreach (var fragment in manager.Fragments.ToArray())
        {
            var target = Math.Min(ManagerState(manager), fragment.PhoneMaxState);
            // A stopped activity's fragments keep their views (and dialogs), as on Android.
            MoveTo(fragment, target == 1 && manager.Parent == null && fragment.PhoneState > 1 ? 2 : target);
        }
    }

    internal void MoveTo(Fragment f, int target)
    {
        while (f.PhoneState < target)
        {
            switch (f.PhoneState)
            {
                case 0:
                    f.Activity = f.FragmentManager.Activity;
                    f.OnAttach(f.Activity);
                    // OnCreate always gets a null bundle here, as do OnCreateDialog and
                    // OnCreateView below, so a fragment never sees saved state. AndroidX passes
                    // the saved instance state when it restores a fragment.
                    f.OnCreate(null);
                    break;
                case 1:
                    CreateView(f);
                    break;
                case 2:
                    f.OnStart();
                    if (f is DialogFragment shownDialog)
                    {
                        shownDialog.Dialog?.Show();
                    }
                    break;
                case 3:
                    f.OnResume();
                    break;
            }
            f.PhoneState++;
            if (f.ChildManagerOrNull != null)
            {
                Dispatch(f.ChildManagerOrNull);
            }
        }
        while (f.PhoneState > target)
        {
            f.PhoneState--;
            if (f.ChildManagerOrNull != null)
            {
                Dispatch(f.ChildManagerOrNull);
            }
            switch (f.PhoneState)
            {
                case 3:
                    f.OnPause();
                    break;
                case 2:
                    f.OnStop();
                    break;
                case 1:
                    f.OnDestroyView();
                    if (f is DialogFragment dialogFragment && dialogFragment.Dialog?.IsShowing == true)
                    {
                        f.PhoneRemoving = true;
                        dialogFragment.Dialog.Dismiss();
                    }
                    (f.View?.Parent as ViewGroup)?.RemoveView(f.View);
                    f.View = null;
                    break;
                case 0:
                    f.OnDestroy();
                    f.OnDetach();
                    f.Activity = null;
                    break;
            }
        }
    }

    void CreateView(Fragment f)
    {
        var dialogFragment = f as DialogFragment;
        if (dialogFragment != null)
        {
            dialogFragment.Dialog = dialogFragment.OnCreateDialog(null);
        }
        var container = dialogFragment != null ? null : ContainerFor(f);
        creatingView.Push(f);
        try
        {
            f.View = f.OnCreateView(LayoutInflater.From(f.Activity), container, null);
        }
        finally
        {
            creatingView.Pop();
        }
        if (dialogFragment?.Dialog != null)
        {
            dialogFragment.Dialog.ContentView = f.View;
        }
        else if (f.View != null && container != null)
        {
            container.AddView(f.View);
        }
        if (f is PreferenceFragmentCompat preferences && preferences.ListView != null)
        {
            preferences.ListView.PreferenceOwner = preferences;
        }
        f.OnActivityCreated(null);
    }

    ViewGroup ContainerFor(Fragment f)
    {
        if (f.ContainerView != null)
        {
            return f.ContainerView;
        }
        if (f.Id == 0)
        {
            return null;
        }
        var manager = f.FragmentManager;
        var root = manager.Parent != null ? manager.Parent.View : manager.Activity.ContentView;
        return root?.FindViewById(f.Id) as ViewGroup
            ?? throw new ArgumentException("No view found for id 0x" + f.Id.ToString("x") + " (" + Package.Info.PackageName + ":id/" + IdName(f.Id) + ") for fragment " + f.GetType().Name);
    }

    // A fragment named in a layout joins the manager of the fragment whose view is being made,
    // or the activity's.
    internal void AddLayoutFragment(Context context, FragmentContainerView container, Fragment fragment, string tag)
    {
        var manager = creatingView.Count > 0 ? creatingView.Peek().ChildFragmentManager
            : (context as FragmentActivity)?.SupportFragmentManager ?? throw new InflateException("a fragment in a layout needs a FragmentActivity");
        fragment.ContainerView = container;
        fragment.Id = container.Id;
        fragment.Tag = tag;
        Add(manager, fragment);
    }

    void Add(FragmentManager manager, Fragment fragment)
    {
        fragment.FragmentManager = manager;
        fragment.PhoneRemoving = false;
        manager.Fragments.Add(fragment);
        MoveTo(fragment, Math.Min(ManagerState(manager), fragment.PhoneMaxState));
    }

    // Out of the manager: kept created while a back stack entry holds it, else destroyed.
    void Remove(FragmentManager manager, Fragment fragment, bool keep)
    {
        fragment.PhoneRemoving = true;
        manager.Fragments.Remove(fragment);
        MoveTo(fragment, keep ? 1 : 0);
    }

    internal void Commit(FragmentTransaction transaction)
    {
        Ui.Post(() => Run(transaction));
    }

    void Run(FragmentTransaction transaction)
    {
        var manager = transaction.Manager;
        foreach (var op in transaction.Ops)
        {
            switch (op.Kind)
            {
                case FragmentTransaction.OpKind.Add:
                    Place(op);
                    break;
                case FragmentTransaction.OpKind.Replace:
                    foreach (var old in manager.Fragments.Where(x => x.Id == op.ContainerViewId && x != op.Fragment).ToList())
                    {
                        transaction.Removed.Add(old);
                        Remove(manager, old, transaction.AddedToBackStack);
                    }
                    Place(op);
                    break;
                case FragmentTransaction.OpKind.Remove:
                    Remove(manager, op.Fragment, transaction.AddedToBackStack);
                    break;
            }
        }
        if (transaction.AddedToBackStack)
        {
            manager.BackStack.Add(transaction);
            manager.RaiseBackStackChanged();
        }

        void Place(FragmentTransaction.Op op)
        {
            op.Fragment.Id = op.ContainerViewId;
            op.Fragment.Tag = op.Tag ?? op.Fragment.Tag;
            Add(manager, op.Fragment);
        }
    }

    internal void PopBackStack(FragmentManager manager)
    {
        Ui.Post(() =>
        {
            if (manager.BackStack.Count == 0)
            {
                return;
            }
            var transaction = manager.BackStack[manager.BackStack.Count - 1];
            manager.BackStack.RemoveAt(manager.BackStack.Count - 1);
            foreach (var op in Enumerable.Reverse(transaction.Ops))
            {
                if (op.Kind == FragmentTransaction.OpKind.Remove)
                {
                    Add(manager, op.Fragment);
                }
                else
                {
                    Remove(manager, op.Fragment, false);
                }
            }
            foreach (var back in transaction.Removed)
            {
                Add(manager, back);
            }
            manager.RaiseBackStackChanged();
        });
    }
}
