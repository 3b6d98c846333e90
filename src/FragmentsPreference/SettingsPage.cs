/*
 * Runs the main settings screen. It loads the settings XML, shows the personal-data entry only
 * when the UserLocationInEeaOrUnknown flag is set, applies the chosen app theme to AppCompat's
 * night mode when AppThemeStr changes, and keeps that entry's summary in step. OnAttach picks up
 * the host's drawer and consent-form interfaces; the drawer is locked while the view exists and
 * unlocked in OnDestroyView. Preference listening and the personal-data click handler are set up
 * in OnResume and removed in OnPause.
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
using Android.Content;
using AndroidX.Preference;
using Newtonsoft.Json;
using Microsoft.AppCenter.Crashes;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.Button;
using AndroidX.ViewPager.Widget;
using Android.Gms.Ads.OutOfContext;
using Android.Gms.Ads;
using Android.Gms.Ads.AdMob;
using Android.Gms.Ads.Initialization;
using Android.Net;
using Android.Provider;
using AndroidX.Core.Content;

namespace myDepartures.FragmentsPreference
{
    [Register("com.tom.mydepartures.FragmentsPreference" + ".SettingsPage")]
    public class SettingsPage : PreferenceFragmentCompat, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        public MainViewModel Vm => App.Locator.MainVM;
        List<Binding> bindings = new List<Binding>();
        Preference personalDataPref;
        IDrawerInterface drawerInterface;
        private ISharedPreferences mSettings;
        IShowConsentForm showConsentForm;
        ListPreference AppThemeStr;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            (Activity as AppCompatActivity).SupportActionBar.Title = Resources.GetString(Resource.String.action_settings);
            // drawerInterface is set in OnAttach, which runs before the view is created, so the
            // lock applies when the host is a direct AppCompatActivity subclass.
            drawerInterface?.lockDrawer();

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnCreatePreferences(Bundle savedInstanceState, string rootKey)
        {
            SetPreferencesFromResource(Resource.Xml.settings, rootKey);
            // Cached here because SetAppThemeSummary writes its summary; this runs during
            // OnCreate, before OnResume first calls that method.
            AppThemeStr = (ListPreference)PreferenceManager.FindPreference("AppThemeStr");
        }

        public override void OnResume()
        {
            base.OnResume();
            if (ListView != null)
            {
                ListView.OverScrollMode = OverScrollMode.Never;
            }

            mSettings = PreferenceManager.GetDefaultSharedPreferences(Activity);
            mSettings.RegisterOnSharedPreferenceChangeListener(this);

            personalDataPref = FindPreference("personalData");
            personalDataPref.PreferenceClick += PersonalDataPref_PreferenceClick;

            // The entry stays hidden unless the stored flag is true; a missing flag counts as
            // false.
            personalDataPref.Visible = DataStoreHelper.LoadValueBool("UserLocationInEeaOrUnknown", false);

            attachBinding();
            SetAppThemeSummary();


        }

        private void PersonalDataPref_PreferenceClick(object sender, Preference.PreferenceClickEventArgs e)
        {
            // Does nothing when OnAttach could not take the host as an IShowConsentForm.
            showConsentForm?.ShowConsentForm();
        }

        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            // Every key change first pushes two-way binding targets back to their sources.
            foreach (var item in bindings)
            {
                if (item.Mode == BindingMode.TwoWay)
                {
                    item.ForceUpdateValueFromTargetToSource();
                }
            }

            if (key == "AppThemeStr")
            {
                try
                {
                    // A missing value defaults to "2". Text that isn't a number throws and is
                    // reported below, and numbers outside 0 to 2 leave the night mode as it was.
                    // For example, "1" becomes 1, which selects ModeNightYes.
                    int appThemeValue = Convert.ToInt16(sharedPreferences.GetString("AppThemeStr", "2"));
                    if (appThemeValue == 0)
                    {
                        AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightNo;
                    }
                    if (appThemeValue == 1)
                    {
                        AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightYes;
                    }
                    if (appThemeValue == 2)
                    {
                        AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightFollowSystem;
                    }
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }

                // Runs even when parsing failed, so the summary follows whatever string is stored.
                SetAppThemeSummary();
            }


        }

        private void attachBinding()
        {
        }

        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);

            //set Drawer Interface
            try
            {
                // Compares only the immediate base type. A host derived from AppCompatActivity
                // through another class is skipped, and a direct subclass that lacks the interface
                // throws InvalidCastException, which is reported and leaves the field null.
                if (context?.GetType()?.BaseType == typeof(AppCompatActivity))
                {
                    drawerInterface = (IDrawerInterface)context;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            //Show Consent From 
            try
            {
                // Same check as above; when it passes but the host lacks the interface,
                // showConsentForm stays null and the consent click does nothing.
                if (context?.GetType()?.BaseType == typeof(AppCompatActivity))
                {
                    showConsentForm = (IShowConsentForm)context;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Releases the lock taken in OnCreateView.
            drawerInterface?.unlockDrawer();
        }

        private void detachBinding()
        {
            bindings.ForEach(x => x.Detach());
        }

        public override void OnPause()
        {
            detachBinding();

            mSettings.UnregisterOnSharedPreferenceChangeListener(this);
            // Balances the subscription in OnResume, so repeated resumes don't stack handlers on
            // the preference.
            personalDataPref.PreferenceClick -= PersonalDataPref_PreferenceClick;
            base.OnPause();
        }

        private void SetAppThemeSummary()
        {
            // Reads through DataStoreHelper rather than the listener's sharedPreferences argument;
            // any string other than "0", "1" or "2" gets the light label.
            switch (DataStoreHelper.LoadValueString("AppThemeStr"))
            {
                case "0":
                    AppThemeStr.Summary = Resources.GetString(Resource.String.app_theme_light);
                    break;
                case "1":
                    AppThemeStr.Summary = Resources.GetString(Resource.String.app_theme_dark);
                    break;
                case "2":
                    AppThemeStr.Summary = Resources.GetString(Resource.String.app_theme_system);
                    break;
                default:
                    AppThemeStr.Summary = Resources.GetString(Resource.String.app_theme_light);
                    break;
            }
        }
    }
}
