// Stand-in for Android.Content (Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";

        // The one installed app package and the phone's system services; the phone fills these
        // before it starts the app.
        internal static string InstalledPackageName { get; set; }
        internal static Resources InstalledResources { get; set; } = new Resources();
        internal static AssetManager InstalledAssets { get; set; } = new AssetManager();
        internal static PackageManager InstalledPackageManager { get; set; } = new PackageManager();
        internal static Dictionary<string, Java.Lang.Object> SystemServices { get; } = new Dictionary<string, Java.Lang.Object>
        {
            [ConnectivityService] = new Android.Net.ConnectivityManager(),
            [InputMethodService] = new Android.Views.InputMethods.InputMethodManager(),
            [LocationService] = new Android.Locations.LocationManager()
        };

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        // Permissions the user has granted on the phone.
        internal static HashSet<string> GrantedPermissions { get; } = new HashSet<string>();

        public virtual Context ApplicationContext => Android.App.Application.Context ?? this;

        public virtual string PackageName => InstalledPackageName;

        public virtual Resources Resources => InstalledResources;

        public virtual Resources.Theme Theme => Resources.AppTheme;

        public virtual AssetManager Assets => InstalledAssets;

        public virtual PackageManager PackageManager => InstalledPackageManager;

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual Java.Lang.Object GetSystemService(string name) =>
            SystemServices.TryGetValue(name, out var service) ? service : null;

        public Permission CheckSelfPermission(string permission)
        {
            lock (GrantedPermissions)
            {
                return GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
            }
        }

        public virtual void StartActivity(Intent intent)
        {
            HostStartActivity(intent);
        }

        public virtual void SendBroadcast(Intent intent)
        {
            HostSendBroadcast(intent);
        }

        partial void HostStartActivity(Intent intent);

        partial void HostSendBroadcast(Intent intent);
    }

    public partial class ContextWrapper : Context
    {
        public ContextWrapper()
        {
        }

        public ContextWrapper(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    public partial class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public ComponentName(Context pkg, string cls)
            : this(pkg?.PackageName, cls)
        {
        }

        public ComponentName(Context pkg, Type cls)
            : this(pkg?.PackageName, Java.Lang.Class.FromType(cls).Name)
        {
            Type = cls;
        }

        public string PackageName { get; }

        public string ClassName { get; }

        // The .NET type behind the component, when it was named by type.
        internal Type Type { get; }

        public override string ToString() => "ComponentInfo{" + PackageName + "/" + ClassName + "}";
    }

    [Flags]
    public enum ActivityFlags
    {
        SingleTop = 0x20000000
    }

    public enum IntentUriType
    {
        None = 0,
        Scheme = 1,
        AndroidAppScheme = 2
    }

    public partial class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        Bundle extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        public Intent(string action, Uri uri, Context packageContext, Type type)
            : this(packageContext, type)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; set; }

        public string Type { get; set; }

        public string Package { get; set; }

        public Uri Data { get; set; }

        public ComponentName Component { get; set; }

        public ActivityFlags Flags { get; set; }

        public Bundle Extras => extras == null ? null : new Bundle(extras);

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetData(Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        Intent Put(string name, object value)
        {
            extras ??= new Bundle();
            extras.Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, int[] value) => Put(name, value);

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, string[] value) => Put(name, value);

        public bool HasExtra(string name) => extras != null && extras.ContainsKey(name);

        public int GetIntExtra(string name, int defaultValue) => extras?.Get(name) is int value ? value : defaultValue;

        public int[] GetIntArrayExtra(string name) => extras?.Get(name) as int[];

        public string GetStringExtra(string name) => extras?.Get(name) as string;

        public string ToUri(IntentUriType flags)
        {
            var text = new StringBuilder("#Intent;");
            if (Action != null)
            {
                text.Append("action=").Append(Uri.Encode(Action)).Append(';');
            }
            if (Type != null)
            {
                text.Append("type=").Append(Uri.Encode(Type)).Append(';');
            }
            if (Component != null)
            {
                text.Append("component=").Append(Uri.Encode(Component.PackageName + "/" + Component.ClassName)).Append(';');
            }
            if (extras != null)
            {
                foreach (var key in extras.KeySet())
                {
                    var value = extras.Get(key);
                    // Array extras are written as comma-joined text under the S. prefix, for
                    // example int[] {3, 7} gives S.ids=3%2C7. Android leaves array extras out of
                    // the URI.
                    var shown = value is Array array ? string.Join(",", array.Cast<object>()) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                    text.Append(value is int ? "i." : "S.").Append(Uri.Encode(key)).Append('=').Append(Uri.Encode(shown)).Append(';');
                }
            }
            text.Append("end");
            // Data is never written, and IntentUriType.None also gets the intent: prefix. For flag
            // 0, Android writes the data URI first and adds no intent: prefix.
            var prefix = flags == IntentUriType.AndroidAppScheme ? "android-app://" + (Package ?? Component?.PackageName) + "/" : "intent:";
            return prefix + text;
        }

        /// <summary>
        /// Android's Intent.toString lists fields such as act= and cmp= rather than this URI form.
        /// </summary>
        public override string ToString() => "Intent { " + ToUri(IntentUriType.None) + " }";
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed partial class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }

        public string[] Categories { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed partial class BroadcastReceiverAttribute : Attribute
    {
        public string Name { get; set; }

        public string Label { get; set; }

        public bool Exported { get; set; }
    }

    public abstract partial class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public partial class ClipData : Java.Lang.Object
    {
    }

    public enum DialogButtonType
    {
        Neutral = -3,
        Negative = -2,
        Positive = -1
    }

    public partial class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public partial interface IDialogInterface : Android.Runtime.IJavaObject
    {
        void Cancel();

        void Dismiss();
    }

    public partial interface IDialogInterfaceOnClickListener : Android.Runtime.IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public partial interface IDialogInterfaceOnCancelListener : Android.Runtime.IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
    }

    public partial interface IDialogInterfaceOnDismissListener : Android.Runtime.IJavaObject
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public partial interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        bool GetBoolean(string key, bool defValue);

        float GetFloat(string key, float defValue);

        int GetInt(string key, int defValue);

        long GetLong(string key, long defValue);

        string GetString(string key, string defValue);

        ICollection<string> GetStringSet(string key, ICollection<string> defValues);

        ISharedPreferencesEditor Edit();

        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);

        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public partial interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutFloat(string key, float value);

        ISharedPreferencesEditor PutInt(string key, int value);

        ISharedPreferencesEditor PutLong(string key, long value);

        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);

        bool Commit();
    }

    public partial interface ISharedPreferencesOnSharedPreferenceChangeListener : Android.Runtime.IJavaObject
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    // An in-memory preference file: Commit applies the edits at once and tells the listeners
    // about each key whose value changed (on the thread that registered them, as Android does).
    public partial class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> files = new Dictionary<string, SharedPreferences>();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly List<(ISharedPreferencesOnSharedPreferenceChangeListener Listener, SynchronizationContext Context)> listeners =
            new List<(ISharedPreferencesOnSharedPreferenceChangeListener, SynchronizationContext)>();

        public SharedPreferences(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static SharedPreferences Get(string name)
        {
            lock (files)
            {
                if (!files.TryGetValue(name, out var file))
                {
                    file = files[name] = new SharedPreferences(name);
                    file.HostLoad();
                }
                return file;
            }
        }

        public IDictionary<string, object> All
        {
            get
            {
                lock (values)
                {
                    return new Dictionary<string, object>(values);
                }
            }
        }

        T Read<T>(string key, T defValue)
        {
            lock (values)
            {
                // A value stored under another type yields the default here. Android's getters
                // throw ClassCastException in that case.
                return values.TryGetValue(key, out var value) && value is T typed ? typed : defValue;
            }
        }

        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);

        public float GetFloat(string key, float defValue) => Read(key, defValue);

        public int GetInt(string key, int defValue) => Read(key, defValue);

        public long GetLong(string key, long defValue) => Read(key, defValue);

        public string GetString(string key, string defValue) => Read(key, defValue);

        public ICollection<string> GetStringSet(string key, ICollection<string> defValues)
        {
            var set = Read<ICollection<string>>(key, null);
            // A copy is returned as a List. Android returns the stored set itself.
            return set == null ? defValues : new List<string>(set);
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
        {
            lock (listeners)
            {
                if (!listeners.Any(x => x.Listener == listener))
                {
                    // The listener is held by a strong reference, together with the
                    // SynchronizationContext current at registration; if that context is null, the
                    // listener is called on the committing thread. Android keeps listeners weakly
                    // and calls them on the main thread.
                    listeners.Add((listener, SynchronizationContext.Current));
                }
            }
        }

        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
        {
            lock (listeners)
            {
                listeners.RemoveAll(x => x.Listener == listener);
            }
        }

        bool Apply(Dictionary<string, object> edits)
        {
            var changed = new List<string>();
            lock (values)
            {
                foreach (var edit in edits)
                {
                    if (values.TryGetValue(edit.Key, out var old) && Same(old, edit.Value))
                    {
                        continue;
                    }
                    if (edit.Value == null)
                    {
                        values.Remove(edit.Key);
                    }
                    else
                    {
                        values[edit.Key] = edit.Value;
                    }
                    changed.Add(edit.Key);
                }
            }
            HostSave();
            List<(ISharedPreferencesOnSharedPreferenceChangeListener Listener, SynchronizationContext Context)> targets;
            lock (listeners)
            {
                targets = listeners.ToList();
            }
            foreach (var key in changed)
            {
                foreach (var target in targets)
                {
                    if (target.Context == null || target.Context == SynchronizationContext.Current)
                    {
                        target.Listener.OnSharedPreferenceChanged(this, key);
                    }
                    else
                    {
                        target.Context.Post(_ => target.Listener.OnSharedPreferenceChanged(this, key), null);
                    }
                }
            }
            return true;
        }

        static bool Same(object a, object b)
        {
            if (a is ICollection<string> x && b is ICollection<string> y)
            {
                return x.Count == y.Count && !x.Except(y).Any();
            }
            return Equals(a, b);
        }

        // The phone keeps the file on its storage and reads it back in a new process.
        partial void HostSave();

        partial void HostLoad();

        sealed partial class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, object> edits = new Dictionary<string, object>();

            public Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            ISharedPreferencesEditor Put(string key, object value)
            {
                edits[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);

            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);

            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) =>
                Put(key, values == null ? null : new List<string>(values));

            /// <summary>
            /// The edits stay in the editor after Commit, so committing again reapplies them; only
            /// keys whose values differ are reported. Android clears the editor's pending changes
            /// when it commits.
            /// </summary>
            public bool Commit() => owner.Apply(edits);
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        KeyboardHidden = 0x20,
        ScreenSize = 0x400
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }

        public long LongVersionCode { get; set; }
    }

    // Knows the installed packages; the phone adds the app's from its manifest.
    public partial class PackageManager : Java.Lang.Object
    {
        internal Dictionary<string, PackageInfo> Packages { get; } = new Dictionary<string, PackageInfo>();

        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != null && Packages.TryGetValue(packageName, out var info))
            {
                return info;
            }
            throw new NameNotFoundException(packageName);
        }

        public partial class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name)
                : base(name)
            {
            }
        }
    }
}
