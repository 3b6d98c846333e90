// Stand-in for AndroidX.Fragment.App and AndroidX.Activity (Xamarin.AndroidX.Fragment, Xamarin.AndroidX.Activity), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.Activity
{
    public partial class ComponentActivity : Android.App.Activity
    {
    }
}

namespace AndroidX.Fragment.App
{
    public partial class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
        FragmentManager supportFragmentManager;

        public FragmentManager SupportFragmentManager => supportFragmentManager ??= new FragmentManager(this, null);

        // Back pops the fragment back stack first, as FragmentActivity does.
        public override void OnBackPressed()
        {
            if (SupportFragmentManager.BackStackEntryCount > 0)
            {
                SupportFragmentManager.PopBackStack();
            }
            else
            {
                base.OnBackPressed();
            }
        }
    }

    // Lifecycle methods are empty: the phone calls them in Android's order.
    public partial class Fragment : Java.Lang.Object
    {
        FragmentManager childFragmentManager;

        public Bundle Arguments { get; set; }

        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        /// <summary>
        /// Before the fragment is attached this falls back to the application's resources;
        /// Fragment.Resources on Android needs an attached context and throws IllegalStateException
        /// without one.
        /// </summary>
        public Resources Resources => (Context ?? Application.Context).Resources;

        // The manager it was added with, and its container id and tag there.
        public FragmentManager FragmentManager { get; internal set; }

        public int Id { get; internal set; }

        public string Tag { get; internal set; }

        public View View { get; internal set; }

        public FragmentManager ChildFragmentManager => childFragmentManager ??= new FragmentManager(Activity, this);

        public bool HasOptionsMenu { get; set; }

        public bool RetainInstance { get; set; }

        public virtual void OnAttach(Context context)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            HostRequestPermissions(permissions, requestCode);
        }

        public void StartActivity(Intent intent)
        {
            // Before the fragment is attached, Activity is null and this throws
            // NullReferenceException; Fragment.StartActivity on Android throws
            // IllegalStateException saying the fragment is not attached.
            Activity.StartActivity(intent);
        }

        partial void HostRequestPermissions(string[] permissions, int requestCode);
    }

    public partial class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        Dialog dialog;

        // The dialog from OnCreateDialog; cancelling it calls OnCancel, dismissing it ends in OnDismiss.
        public Dialog Dialog
        {
            get => dialog;
            internal set
            {
                dialog = value;
                dialog?.SetOnCancelListener(this);
                dialog?.SetOnDismissListener(this);
            }
        }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Context);

        public virtual void Show(FragmentManager manager, string tag)
        {
            FragmentManager = manager;
            Tag = tag;
            HostShow(manager, tag);
        }

        public virtual void Dismiss()
        {
            if (dialog != null && dialog.IsShowing)
            {
                dialog.Dismiss();
            }
            else
            {
                HostDismiss();
            }
        }

        public virtual void OnCancel(IDialogInterface dialog)
        {
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            HostDismiss();
        }

        partial void HostShow(FragmentManager manager, string tag);

        partial void HostDismiss();
    }

    public partial class FragmentContainerView : FrameLayout
    {
        public FragmentContainerView(Context context)
            : base(context)
        {
        }
    }

    // Keeps the added fragments and the back stack; the phone runs the committed transactions.
    public partial class FragmentManager : Java.Lang.Object
    {
        readonly List<IOnBackStackChangedListener> backStackListeners = new List<IOnBackStackChangedListener>();

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            Activity = activity;
            Parent = parent;
        }

        internal FragmentActivity Activity { get; }

        internal Fragment Parent { get; }

        internal List<Fragment> Fragments { get; } = new List<Fragment>();

        internal List<FragmentTransaction> BackStack { get; } = new List<FragmentTransaction>();

        public int BackStackEntryCount => BackStack.Count;

        public IBackStackEntry GetBackStackEntryAt(int index) => BackStack[index];

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentById(int id) => Fragments.FindLast(x => x.Id == id);

        public void AddOnBackStackChangedListener(IOnBackStackChangedListener listener)
        {
            backStackListeners.Add(listener);
        }

        public void PopBackStack()
        {
            HostPopBackStack();
        }

        internal void RaiseBackStackChanged()
        {
            foreach (var listener in backStackListeners.ToArray())
            {
                listener.OnBackStackChanged();
            }
        }

        internal int Commit(FragmentTransaction transaction)
        {
            HostCommit(transaction);
            return transaction.AddedToBackStack ? BackStack.IndexOf(transaction) : -1;
        }

        partial void HostCommit(FragmentTransaction transaction);

        partial void HostPopBackStack();

        public partial interface IBackStackEntry : IJavaObject
        {
            int Id { get; }

            string Name { get; }
        }

        public partial interface IOnBackStackChangedListener : IJavaObject
        {
            void OnBackStackChanged();
        }
    }

    // The recorded operations of one transaction; it is its own back stack entry, as on Android.
    public partial class FragmentTransaction : Java.Lang.Object, FragmentManager.IBackStackEntry
    {
        static int nextId;

        internal FragmentTransaction(FragmentManager manager)
        {
            Manager = manager;
            Id = System.Threading.Interlocked.Increment(ref nextId);
        }

        internal FragmentManager Manager { get; }

        internal List<Op> Ops { get; } = new List<Op>();

        internal int[] Animations { get; private set; }

        internal bool AddedToBackStack { get; private set; }

        internal bool Committed { get; private set; }

        public int Id { get; }

        public string Name { get; private set; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            // A containerViewId of 0 is recorded as given; FragmentTransaction.Replace on Android
            // throws IllegalArgumentException for it.
            Ops.Add(new Op(OpKind.Replace, containerViewId, fragment, tag));
            return this;
        }

        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit)
        {
            Animations = new[] { enter, exit, popEnter, popExit };
            return this;
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            AddedToBackStack = true;
            Name = name;
            return this;
        }

        public int Commit()
        {
            if (Committed)
            {
                // A second commit throws InvalidOperationException here; on Android, Xamarin
                // raises Java.Lang.IllegalStateException for it.
                throw new InvalidOperationException("commit already called");
            }
            Committed = true;
            return Manager.Commit(this);
        }

        internal enum OpKind
        {
            Add,
            Replace,
            Remove
        }

        internal sealed class Op
        {
            public Op(OpKind kind, int containerViewId, Fragment fragment, string tag)
            {
                Kind = kind;
                ContainerViewId = containerViewId;
                Fragment = fragment;
                Tag = tag;
            }

            public OpKind Kind { get; }

            public int ContainerViewId { get; }

            public Fragment Fragment { get; }

            public string Tag { get; }
        }
    }
}
