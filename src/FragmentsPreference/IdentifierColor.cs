/*
 * Shows the identifier-color preference screen from the identifiercolor XML and reports changes to
 * its OverrideIdentifierColor setting. While the fragment is resumed, it listens on the default
 * shared preferences and raises PreferenceChanged with that key and its stored value, which is
 * false when absent. OnResume sets mSettings and registers the listener, and OnPause undoes both,
 * so the two must stay paired.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using GalaSoft.MvvmLight.Helpers;
using myDepartures.ViewModel;
using AndroidX.Preference;
using Android.Content;
using Android.Net;
using Xamarin.Essentials;
using Android.Gms.Ads;
using Android.Gms.Ads.Initialization;
using Android.Support.Customtabs;
using Android.App;

namespace myDepartures.FragmentsPreference
{
    /// <summary>
    /// Gives the generated Java wrapper a fixed class name instead of a generated one.
    /// </summary>
    [Register("com.tom.mydepartures.FragmentsPreference" + ".IdentifierColor")]
    public class IdentifierColor : PreferenceFragmentCompat, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        public event PreferenceChangedHandler<bool> PreferenceChanged;
        List<Binding> bindings = new List<Binding>();
        private ISharedPreferences mSettings;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnCreatePreferences(Bundle savedInstanceState, string rootKey)
        {
            SetPreferencesFromResource(Resource.Xml.identifiercolor, rootKey);
        }

        public override void OnResume()
        {
            base.OnResume();
            // The null check guards the preference list; when the list is present, its overscroll
            // effect is turned off.
            if (ListView != null)
            {
                ListView.OverScrollMode = OverScrollMode.Never;
            }

            mSettings = PreferenceManager.GetDefaultSharedPreferences(Activity);
            mSettings.RegisterOnSharedPreferenceChangeListener(this);
            attachBinding();
        }


        // Event: Preference value changed
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            // The listener hears every key in the default preferences, so only this one is
            // forwarded.
            if (key == "OverrideIdentifierColor")
            {
                PreferenceChanged?.Invoke("OverrideIdentifierColor", mSettings.GetBoolean("OverrideIdentifierColor", false));
            }
        }

        private void attachBinding()
        {
        }

        private void detachBinding()
        {
            bindings.ForEach(x => x.Detach());
        }

        public override void OnPause()
        {
            // mSettings is assigned only in OnResume, which the lifecycle runs before OnPause.
            detachBinding();

            mSettings.UnregisterOnSharedPreferenceChangeListener(this);
            base.OnPause();
        }

        private void Vm_SelectedDeviceChanged(object sender, EventArgs e)
        {

        }
    }
}
