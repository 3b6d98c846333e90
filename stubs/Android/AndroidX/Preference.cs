// Stand-in for AndroidX.Preference (Xamarin.AndroidX.Preference), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using FragmentX = AndroidX.Fragment.App.Fragment;
using RecyclerViewX = AndroidX.RecyclerView.Widget.RecyclerView;

namespace AndroidX.Preference
{
    public partial class Preference : Java.Lang.Object
    {
        public Preference(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public string Key { get; set; }

        public string Title { get; set; }

        public string Summary { get; set; }

        public bool Visible { get; set; } = true;

        // Preferences keep their values in the default SharedPreferences.
        protected ISharedPreferences Store => PreferenceManager.GetDefaultSharedPreferences(Context);

        public event EventHandler<PreferenceClickEventArgs> PreferenceClick;

        // What a tap on the preference does.
        public virtual bool PerformClick()
        {
            var args = new PreferenceClickEventArgs(true, this);
            PreferenceClick?.Invoke(this, args);
            return PreferenceClick != null && args.Handled;
        }

        public partial class PreferenceClickEventArgs : EventArgs
        {
            public PreferenceClickEventArgs(bool handled, Preference preference)
            {
                Handled = handled;
                Preference = preference;
            }

            public bool Handled { get; set; }

            public Preference Preference { get; }
        }
    }

    public partial class DialogPreference : Preference
    {
        public DialogPreference(Context context)
            : base(context)
        {
        }
    }

    // A choice among entries; the chosen entry value is stored as a string under Key.
    public partial class ListPreference : DialogPreference
    {
        public ListPreference(Context context)
            : base(context)
        {
        }

        public string[] Entries { get; set; }

        public string[] EntryValues { get; set; }

        public string Value
        {
            get => Store.GetString(Key, null);
            set => Store.Edit().PutString(Key, value).Commit();
        }
    }

    // An on/off switch stored as a boolean under Key.
    public partial class SwitchPreferenceCompat : Preference
    {
        public SwitchPreferenceCompat(Context context)
            : base(context)
        {
        }

        public bool Checked
        {
            get => Store.GetBoolean(Key, false);
            set => Store.Edit().PutBoolean(Key, value).Commit();
        }
    }

    // A slider stored as an int under Key.
    public partial class SeekBarPreference : Preference
    {
        public SeekBarPreference(Context context)
            : base(context)
        {
        }

        public int Min { get; set; }

        public int Max { get; set; } = 100;

        public int Value
        {
            get => Store.GetInt(Key, Min);
            // The value is stored as given; SeekBarPreference on Android clamps it to Min and Max
            // first.
            set => Store.Edit().PutInt(Key, value).Commit();
        }
    }

    // Holds the preferences of one screen; they read and write the default SharedPreferences.
    public partial class PreferenceManager : Java.Lang.Object
    {
        internal PreferenceManager(Context context)
        {
            Context = context;
        }

        internal Context Context { get; }

        internal List<Preference> Preferences { get; } = new List<Preference>();

        /// <summary>
        /// A null key matches the first preference that has no key; Android's
        /// PreferenceGroup.FindPreference throws IllegalArgumentException for a null key.
        /// </summary>
        public Preference FindPreference(string key) => Preferences.Find(x => x.Key == key);

        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            SharedPreferences.Get(context.PackageName + "_preferences");
    }

    // OnCreate calls OnCreatePreferences; the phone builds the screen from the xml resource.
    public abstract partial class PreferenceFragmentCompat : FragmentX
    {
        public const string ArgPreferenceRoot = "androidx.preference.PreferenceFragmentCompat.PREFERENCE_ROOT";

        PreferenceManager preferenceManager;

        public PreferenceManager PreferenceManager => preferenceManager ??= new PreferenceManager(Context);

        public RecyclerViewX ListView { get; private set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            OnCreatePreferences(savedInstanceState, Arguments?.GetString(ArgPreferenceRoot, null));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ListView = new RecyclerViewX(Context);
            return ListView;
        }

        public abstract void OnCreatePreferences(Bundle savedInstanceState, string rootKey);

        public void SetPreferencesFromResource(int preferencesResId, string key)
        {
            HostSetPreferencesFromResource(preferencesResId, key);
        }

        public Preference FindPreference(string key) => PreferenceManager.FindPreference(key);

        partial void HostSetPreferencesFromResource(int preferencesResId, string key);
    }
}
