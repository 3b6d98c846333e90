// Stand-in for Android.App (Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    // Lifecycle methods are empty: the phone calls them in Android's order.
    public partial class Activity : ContextThemeWrapper
    {
        readonly SynchronizationContext uiContext = SynchronizationContext.Current;

        public Activity()
        {
            MenuInflater = new MenuInflater(this);
        }

        public virtual Intent Intent { get; set; }

        public IWindowManager WindowManager { get; } = new WindowManagerImpl();

        public MenuInflater MenuInflater { get; }

        // The view tree set by SetContentView.
        internal View ContentView { get; private set; }

        public bool IsFinishing { get; private set; }

        public Result ResultCode { get; private set; } = Result.Canceled;

        public Intent ResultData { get; private set; }

        public View CurrentFocus => ContentView?.FindFocus();

        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);

        public virtual void SetContentView(int layoutResID)
        {
            SetContentView(LayoutInflater.From(this).Inflate(layoutResID, null));
        }

        public virtual void SetContentView(View view)
        {
            ContentView = view;
        }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnStop()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        protected internal virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void Finish()
        {
            IsFinishing = true;
            HostFinish();
        }

        // The phone asks the user, then calls OnRequestPermissionsResult.
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            HostRequestPermissions(permissions, requestCode);
        }

        public void SetResult(Result resultCode)
        {
            ResultCode = resultCode;
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        // Runs the action now on the UI thread, or queues it there from another thread.
        public void RunOnUiThread(Action action)
        {
            // If no SynchronizationContext existed when the activity was built, the action runs at
            // once on whatever thread calls this. Android always runs it on the main thread.
            if (uiContext == null || uiContext == SynchronizationContext.Current)
            {
                action();
            }
            else
            {
                uiContext.Post(_ => action(), null);
            }
        }

        partial void HostFinish();

        partial void HostRequestPermissions(string[] permissions, int requestCode);
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    public partial class Application : ContextWrapper
    {
        public Application()
        {
        }

        public Application(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        // The running application; the phone sets it before calling OnCreate.
        public static Context Context { get; internal set; }

        public virtual void OnCreate()
        {
        }
    }

    public abstract partial class Service : ContextWrapper
    {
        public virtual void OnCreate()
        {
        }

        public virtual void OnDestroy()
        {
        }
    }

    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        IDialogInterfaceOnDismissListener dismissListener;
        IDialogInterfaceOnCancelListener cancelListener;

        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Window Window { get; } = new Window();

        public bool IsShowing { get; private set; }

        public bool CanceledOnTouchOutside { get; private set; } = true;

        public event EventHandler DismissEvent;

        public void SetCanceledOnTouchOutside(bool cancel)
        {
            CanceledOnTouchOutside = cancel;
        }

        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener)
        {
            dismissListener = listener;
        }

        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener)
        {
            cancelListener = listener;
        }

        public virtual void Show()
        {
            IsShowing = true;
            HostShow();
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            HostDismiss();
            // DismissEvent and the dismiss listener run synchronously, before Dismiss returns.
            // Android posts the dismiss message to the dialog's handler.
            DismissEvent?.Invoke(this, EventArgs.Empty);
            dismissListener?.OnDismiss(this);
        }

        // Back and a touch outside cancel: the cancel listener is told, then the dialog dismissed.
        public virtual void Cancel()
        {
            // The cancel listener is called only while the dialog is showing, and synchronously.
            // Android sends it as a posted message even when the dialog is not showing.
            if (IsShowing)
            {
                cancelListener?.OnCancel(this);
            }
            Dismiss();
        }

        partial void HostShow();

        partial void HostDismiss();
    }

    [Flags]
    public enum PendingIntentFlags
    {
        CancelCurrent = 0x10000000,
        UpdateCurrent = 0x08000000,
        Immutable = 0x04000000
    }

    // What to do later: start an activity or send a broadcast with the kept intent.
    public partial class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Context context, int requestCode, Intent intent, PendingIntentFlags flags, bool broadcast)
        {
            Context = context;
            RequestCode = requestCode;
            Intent = intent;
            Flags = flags;
            IsBroadcast = broadcast;
        }

        public Context Context { get; }

        public int RequestCode { get; }

        public Intent Intent { get; }

        public PendingIntentFlags Flags { get; }

        public bool IsBroadcast { get; }

        /// <summary>
        /// Each call builds a new object and only stores the flags. Android looks up a matching
        /// existing PendingIntent and applies UpdateCurrent or CancelCurrent to it.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, requestCode, intent, flags, false);

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, requestCode, intent, flags, true);

        public void Send()
        {
            if (IsBroadcast)
            {
                Context.SendBroadcast(Intent);
            }
            else
            {
                Context.StartActivity(Intent);
            }
        }
    }

    public partial class WallpaperManager : Java.Lang.Object
    {
        static readonly WallpaperManager instance = new WallpaperManager();

        // The phone's wallpaper.
        public Drawable Drawable { get; internal set; } = new Drawable();

        public static WallpaperManager GetInstance(Context context) => instance;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public string Name { get; set; }

        public string Label { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public LaunchMode LaunchMode { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed partial class ApplicationAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed partial class ServiceAttribute : Attribute
    {
        public string Name { get; set; }

        public bool Exported { get; set; }

        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public sealed partial class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string Resource { get; set; }

        public string Value { get; set; }
    }
}

namespace Android.App.Assist
{
    public partial class AssistStructure : Java.Lang.Object
    {
    }
}
