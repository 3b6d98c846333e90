/*
 * Hosts the app's single main screen: a navigation drawer, a fragment container for the add,
 * customization, settings and detail pages, a progress overlay and an adaptive banner ad. OnResume
 * and OnPause pair up: resume loads the view model's config, subscribes to drawer and view-model
 * events, rechecks the premium purchase and decides between banner, consent flow or no ads, and
 * may open a stored detail page. Pause unsubscribes, saves the config and version number, and
 * broadcasts updates to both home-screen widget providers. Drawer choices are only recorded on
 * selection and acted on once the drawer has finished closing. Premium state comes from the
 * billing plugin and is kept in the shared view model, where it gates all ad loading.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.Navigation;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using myDepartures.Fragments;
using myDepartures.FragmentsPreference;
using myDepartures.Model;
using myDepartures.Model_HereAPI2;
using myDepartures.ViewModel;
using Newtonsoft.Json;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace myDepartures
{
    /// <summary>
    /// Listing screen size, keyboard and orientation changes means rotation does not recreate the
    /// activity; OnConfigurationChanged runs instead, which is where the banner is rebuilt for the
    /// new width.
    /// </summary>
    [Activity(
        Label = "@string/app_name",
        Name = "com.devapp.myDepartures.MainActivity",
        Theme = "@style/AppTheme",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation,
        LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class MainActivity : AppCompatActivity, NavigationView.IOnNavigationItemSelectedListener, AndroidX.Fragment.App.FragmentManager.IOnBackStackChangedListener, IDrawerInterface, IShowConsentForm
    {
        /// <summary>
        /// Every access goes through the app-wide locator, so this activity and its fragments read
        /// and write the same view model.
        /// </summary>
        public MainViewModel Vm
        {
            get { return App.Locator.MainVM; }
        }

        /// <summary>
        /// Set by OnNavigationItemSelected, cleared when the drawer opens, and read in
        /// Drawer_DrawerClosed to run the chosen action after the close animation.
        /// </summary>
        private IMenuItem drawerSeletedMenuItem = null;
        private ActionBarDrawerToggle toggle;
        private DrawerLayout drawer;
        private FragmentContainerView fragment_container;
        private RelativeLayout progressBarLayout;
        private TextView updatingLabel;
        /// <summary>
        /// Container in the layout that holds at most one banner; it is emptied before a banner is
        /// added and when ads are removed.
        /// </summary>
        private FrameLayout ad_view_container;
        /// <summary>
        /// Null whenever no banner is shown; OnResume uses null versus non-null to choose between
        /// resuming the banner and starting the consent or load path.
        /// </summary>
        private AdView adView;
        private GDPRHelper_ConsentSDK gdprHelper_ConsentSDK;
        /// <summary>
        /// Set when a purchase flow starts so the next OnResume rechecks the purchase state even
        /// when it is already Purchased; cleared at the end of that check.
        /// </summary>
        private bool buyPremiumFlag = false;
        /// <summary>
        /// Holds the consent handler last attached in OnResume so it can be detached before a new
        /// one is added.
        /// </summary>
        private EventHandler consentInfoUpdated;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Xamarin.Essentials needs the activity before its APIs, including the permission
            // forwarding in OnRequestPermissionsResult, are used.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            // The layout must be set before any FindViewById call, otherwise each lookup returns
            // null.
            SetContentView(Resource.Layout.activity_main);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            fragment_container = FindViewById<FragmentContainerView>(Resource.Id.fragment_container);
            progressBarLayout = FindViewById<RelativeLayout>(Resource.Id.reload_progress_bar_layout);
            updatingLabel = FindViewById<TextView>(Resource.Id.updatingLabel);

            if (toolbar != null)
            {
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }

            var navViewInternal = FindViewById<NavigationView>(Resource.Id.nav_view_start);
            navViewInternal.SetNavigationItemSelectedListener(this);
            drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            // The toggle links the toolbar's home icon to the drawer; SyncState sets the icon to
            // match the drawer's current open or closed state.
            toggle = new ActionBarDrawerToggle(this, drawer, Resource.String.navigation_drawer_open, Resource.String.navigation_drawer_close);
            drawer.AddDrawerListener(toggle);
            toggle.SyncState();
            // Back stack changes switch the toolbar between the drawer icon and the up arrow
            // through OnBackStackChanged.
            SupportFragmentManager.AddOnBackStackChangedListener(this);
            // Registers this activity with the CurrentActivity plugin so plugin code that looks up
            // the current activity finds this one.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = this;
            MobileAds.Initialize(this);
            ad_view_container = FindViewById<FrameLayout>(Resource.Id.ad_view_container);
            // Created here because OnResume reads its consent status and subscribes to its event,
            // and Android always runs OnCreate before OnResume.
            gdprHelper_ConsentSDK = new GDPRHelper_ConsentSDK(this);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                // The billing plugin finishes its purchase flow from this result; any exception is
                // only reported, so a billing failure does not crash the activity.
                InAppBillingImplementation.HandleActivityResult(requestCode, resultCode, data);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // The banner's adaptive size depends on the screen width, so a rotation forces a new
            // banner, but only while ads are shown for the free tier.
            if (Vm.Premium_noAds == PurchaseState.FreeTrial && Vm.Premium_noAds == PurchaseState.FreeTrial)
            {
                LoadBanner(true);
            }
        }

        public override void OnBackPressed()
        {
            string fragmentName = string.Empty;

            try
            {
                // With an empty back stack the index is -1 and the lookup throws; the catch
                // reports it and fragmentName stays empty, so the default back handling runs.
                fragmentName = SupportFragmentManager.GetBackStackEntryAt(SupportFragmentManager.BackStackEntryCount - 1)?.Name;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }

            //Ask on back from AddDepartures with unsaved Station
            if (fragmentName == "AddDepartures")
            {
                // A departures widget with stations picked but no transport requested counts as
                // unsaved, so the user is asked before leaving. A null RequestedTransport makes
                // the first test false, so no dialog appears.
                if ((Vm.TmpWidgetData as WidgetDeparturesData).RequestedTransport?.Count == 0 &&
                    (Vm.TmpWidgetData as WidgetDeparturesData).Stations?.Count > 0)
                {
                    EventHandler<DialogClickEventArgs> okHandler = (_sender, _e) =>
                    {
                        // Calls the base implementation directly so this override's check, and its
                        // dialog, do not run again.
                        base.OnBackPressed();
                    };

                    // Cancel does nothing, which keeps the user on the AddDepartures page.
                    EventHandler<DialogClickEventArgs> cancelHandler = (_sender, _e) =>
                    {
                    };

                    var inputAlert = new Google.Android.Material.Dialog.MaterialAlertDialogBuilder(this, Resource.Style.ThemeOverlay_App_MaterialAlertDialog);
                    inputAlert.SetTitle(Resource.String.AddDeparturesAllDone_Dialog_Title);
                    inputAlert.SetMessage(Resource.String.AddDeparturesAllDone_Dialog_Text);
                    inputAlert.SetPositiveButton("Ok", okHandler);
                    inputAlert.SetNegativeButton("Cancel", cancelHandler);
                    inputAlert.SetIcon(Resource.Drawable.baseline_warning_24);
                    var dialog = inputAlert.Create();
                    // Prevents the dialog from being dismissed by tapping outside it.
                    dialog.SetCanceledOnTouchOutside(false);//avoid dissmiss on touch outside
                    dialog.Show();
                }
                else
                {
                    base.OnBackPressed();
                }
            }
            else
            {
                base.OnBackPressed();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            // The home button means back while any fragment is stacked, and goes through
            // OnBackPressed so the unsaved-station check still applies; on the root screen it
            // opens the drawer.
            if (id == Android.Resource.Id.Home && SupportFragmentManager.BackStackEntryCount > 0)
            {
                OnBackPressed();
                return true;
            }
            else if (id == Android.Resource.Id.Home && SupportFragmentManager.BackStackEntryCount == 0)
            {
                drawer.OpenDrawer(AndroidX.Core.View.GravityCompat.Start);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public bool OnNavigationItemSelected(IMenuItem item)
        {
            // Only records the choice; fragment transactions wait until Drawer_DrawerClosed so
            // they do not start while the drawer is still animating.
            drawerSeletedMenuItem = item;
            drawer.CloseDrawer(AndroidX.Core.View.GravityCompat.Start);
            return true;
        }

        public override void OnRequestPermissionsResult
        (int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Forwards results to Xamarin.Essentials first so permission requests made through it
            // can complete.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Async void: code after the await of CheckPurchaseState runs once billing answers, after
        /// the base resume has already returned.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            // VersionNumber is only written in OnPause, so 0 means the activity has never been
            // paused before and the default widget colors are saved once. Opacity 255 is the
            // maximum for an 8-bit alpha channel.
            var versionNumber = DataStoreHelper.LoadValueInt("VersionNumber", 0);

            if (versionNumber == 0)
            {
                //first launch -> initial settings
                DataStoreHelper.SaveValue("WidgetTitleBackgroundColor", ContextCompat.GetColor(this, Resource.Color.mdtp_red));
                DataStoreHelper.SaveValue("WidgetBackgroundColor", ContextCompat.GetColor(this, Resource.Color.mdtp_normal_white));
                DataStoreHelper.SaveValue("WidgetForegroundColor", ContextCompat.GetColor(this, Resource.Color.mdtp_darker_black));
                DataStoreHelper.SaveValue("WidgetLineIdentifierColor", ContextCompat.GetColor(this, Resource.Color.mdtp_less_dark_white));
                DataStoreHelper.SaveValue("WidgetTitleOpacity", 255);
                DataStoreHelper.SaveValue("WidgetBackgroundOpacity", 255);
            }

            Vm.LoadConfigFile();

            // Each subscription here is removed in OnPause, so handlers are attached only while
            // the activity is in the foreground and are never doubled.
            drawer.DrawerOpened += Drawer_DrawerOpened;
            drawer.DrawerClosed += Drawer_DrawerClosed;
            Vm.UserErrorMessage += Vm_UserErrorMessage;
            Vm.PlaceSearchStarted += Vm_PlaceSearchStarted;
            Vm.PlaceSearchFinished += Vm_PlaceSearchFinished;
            Vm.TransitSearchStarted += Vm_TransitSearchStarted;
            Vm.TransitSearchFinished += Vm_TransitSearchFinished;

            try
            {
                // Brings the drawer icon in line with a back stack that may have changed while the
                // activity was not in the foreground.
                OnBackStackChanged();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }

            var DetailPage_ID = DataStoreHelper.LoadValueString("DetailPage_ID");

            // && binds tighter than ||, so the check runs when not Purchased, when Purchased while
            // a banner still exists, or when a purchase was started. For example Purchased, no
            // banner and no flag skips the check entirely.
            if (Vm.Premium_noAds != PurchaseState.Purchased ||
                (adView != null && Vm.Premium_noAds == PurchaseState.Purchased || buyPremiumFlag))
            {
                Vm.Premium_noAds = await CheckPurchaseState();

                // Unknown, which CheckPurchaseState returns when billing cannot connect or fails,
                // falls through to the else branch, so a failed check removes the banner just like
                // a purchase does.
                if (Vm.Premium_noAds == PurchaseState.FreeTrial)
                {
                    if (adView != null)
                    {
                        adView.Resume();
                    }
                    else if (gdprHelper_ConsentSDK.UserConsentStatus == ConsentStatus.Unknown ||
                             gdprHelper_ConsentSDK.UserConsentStatus == ConsentStatus.RequestLocationInEeaOrUnknown)
                    {
                        // The handler of an earlier resume is removed first, so consent info that
                        // arrives once runs one handler.
                        gdprHelper_ConsentSDK.ConsentInfoUpdated -= consentInfoUpdated;
                        // The banner waits for the consent SDK's answer: a user in the EEA or with
                        // an unknown location is sent to the purchase flow, with the flag set so
                        // the next resume rechecks; anyone else gets a banner.
                        gdprHelper_ConsentSDK.ConsentInfoUpdated += consentInfoUpdated = (object sender, System.EventArgs e) =>
                        {
                            if (gdprHelper_ConsentSDK.UserConsentStatus == ConsentStatus.RequestLocationInEeaOrUnknown)
                            {
                                buyPremiumFlag = true;
                                RunOnUiThread(async () => await InAppPurchase());
                            }
                            else
                            {
                                LoadBanner();
                            }
                        };
                        // Starts the consent info request whose answer raises ConsentInfoUpdated
                        // and runs the handler attached just above.
                        gdprHelper_ConsentSDK.Initialise();
                    }
                    else
                    {
                        LoadBanner();
                    }
                }
                else
                {
                    adView?.Destroy();
                    adView = null;
                    ad_view_container.RemoveAllViews();
                }

                // Cleared only once a check has run, so a purchase flow started from the drawer
                // forces one recheck on the following resume.
                buyPremiumFlag = false;
            }

            if (!string.IsNullOrEmpty(DetailPage_ID))
            {
                // The stored id is matched against the loaded widget collection; if no widget has
                // that id, no detail page is opened.
                Vm.TmpWidgetData = Vm.WidgetCollection.FirstOrDefault(x => x.Id == DetailPage_ID);

                if (Vm.TmpWidgetData != null)
                {
                    var transaction = SupportFragmentManager.BeginTransaction();
                    transaction.SetCustomAnimations(Resource.Animation.animate_slide_up_enter, Resource.Animation.animate_slide_up_exit, Resource.Animation.animate_slide_down_enter, Resource.Animation.animate_slide_down_exit);
                    
                    if (Vm.TmpWidgetData is WidgetDeparturesData)
                    {
                        transaction.Replace(Resource.Id.fragment_container, new DeparturesDetail());
                    }
                    
                    if (Vm.TmpWidgetData is WidgetRouteData)
                    {
                        transaction.Replace(Resource.Id.fragment_container, new RoutesDetail());
                    }

                    // Added with a null name, so OnBackPressed reads a null fragment name for
                    // detail pages and simply goes back.
                    transaction.AddToBackStack(null);
                    transaction.Commit();
                }
            }

            //check for crash in last session
            try
            {
                // .Result blocks until App Center answers. A crash in the previous session is
                // reported both as an error with its stack trace and as an analytics event
                // carrying the crash id.
                if (Crashes.HasCrashedInLastSessionAsync().Result)
                {
                    var log = Crashes.GetLastSessionCrashReportAsync().Result;

                    if (log != null)
                    {
                        Crashes.TrackError(new Exception("Last session crashed: " + log.StackTrace));
                        Dictionary<string, string> properties = new Dictionary<string, string>();
                        properties.Add("CrashId", log.Id);
                        properties.Add("StackTrace", log.StackTrace);
                        Analytics.TrackEvent("AppCrashedInLastLaunch", properties);
                    }
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        private void Vm_TransitSearchFinished(object sender, System.EventArgs e)
        {
            // Both search kinds share this overlay; only the label text differs between them.
            progressBarLayout.Visibility = Android.Views.ViewStates.Invisible;
        }

        private void Vm_TransitSearchStarted(object sender, System.EventArgs e)
        {
            updatingLabel.Text = Resources.GetString(Resource.String.transit_updating);
            progressBarLayout.Visibility = Android.Views.ViewStates.Visible;
        }

        private void Vm_PlaceSearchFinished(object sender, System.EventArgs e)
        {
            progressBarLayout.Visibility = Android.Views.ViewStates.Invisible;
        }

        private void Vm_PlaceSearchStarted(object sender, System.EventArgs e)
        {
            updatingLabel.Text = Resources.GetString(Resource.String.place_updating);
            progressBarLayout.Visibility = Android.Views.ViewStates.Visible;
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Mirrors the subscriptions made in OnResume.
            drawer.DrawerOpened -= Drawer_DrawerOpened;
            drawer.DrawerClosed -= Drawer_DrawerClosed;
            Vm.UserErrorMessage -= Vm_UserErrorMessage;
            Vm.PlaceSearchStarted -= Vm_PlaceSearchStarted;
            Vm.PlaceSearchFinished -= Vm_PlaceSearchFinished;
            Vm.TransitSearchStarted -= Vm_TransitSearchStarted;
            Vm.TransitSearchFinished -= Vm_TransitSearchFinished;

            // Saving a version code here makes VersionNumber nonzero, which marks the first-launch
            // defaults in OnResume as done. The long code is cast to int before it is stored.
            var info = PackageManager.GetPackageInfo(PackageName, 0);
            var versionCode = AndroidX.Core.Content.PM.PackageInfoCompat.GetLongVersionCode(info);
            int VersionNumber = (int)versionCode;
            DataStoreHelper.SaveValue("VersionNumber", VersionNumber);
            
            // The config is saved only while the view model is marked initialized; the flag is
            // then cleared, so a later save waits until it is set again.
            if (Vm.Initialized)
            {
                Vm.SaveConfigFile();
            }
            
            Vm.Initialized = false;

            //update Widget
            AppWidgetManager gm = AppWidgetManager.GetInstance(this);
            // Asks each widget provider to refresh every placed instance with the config saved
            // above; "appWidgetIds" is the extra AppWidgetManager uses for the list of widget ids.
            ComponentName routesProvider = new ComponentName(this, Java.Lang.Class.FromType(typeof(AppWidgetRoutes)).Name);
            int[] routesWidgetIds = gm.GetAppWidgetIds(routesProvider);
            Intent updateRoutesWidgets = new Intent(Android.App.Application.Context, typeof(AppWidgetRoutes));
            updateRoutesWidgets.SetAction("android.appwidget.action.APPWIDGET_UPDATE");
            updateRoutesWidgets.PutExtra("appWidgetIds", routesWidgetIds);
            SendBroadcast(updateRoutesWidgets);

            //update Widget
            ComponentName departuresProvider = new ComponentName(this, Java.Lang.Class.FromType(typeof(AppWidgetDepartures)).Name);
            // Same update broadcast for the departures widgets.
            int[] departuresWidgetIds = gm.GetAppWidgetIds(departuresProvider);
            Intent updateDeparturesWidgets = new Intent(Android.App.Application.Context, typeof(AppWidgetDepartures));
            updateDeparturesWidgets.SetAction("android.appwidget.action.APPWIDGET_UPDATE");
            updateDeparturesWidgets.PutExtra("appWidgetIds", departuresWidgetIds);
            SendBroadcast(updateDeparturesWidgets);
        }

        public void OnBackStackChanged()
        {
            // The drawer icon shows only on the root screen; with any fragment stacked the toolbar
            // shows the up arrow handled in OnOptionsItemSelected.
            toggle.DrawerIndicatorEnabled = SupportFragmentManager.BackStackEntryCount == 0;
        }

        public void lockDrawer()
        {
            // Part of IDrawerInterface, so fragments can stop the drawer from being opened, by
            // swipe or otherwise, while they are shown.
            drawer.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
        }

        public void unlockDrawer()
        {
            drawer.SetDrawerLockMode(DrawerLayout.LockModeUnlocked);
        }

        private void Drawer_DrawerOpened(object sender, DrawerLayout.DrawerOpenedEventArgs e)
        {
            // Clearing the selection on open means closing the drawer without choosing anything
            // does nothing.
            drawerSeletedMenuItem = null;
        }

        private void Drawer_DrawerClosed(object sender, DrawerLayout.DrawerClosedEventArgs e)
        {
            if (drawerSeletedMenuItem == null)
            {
                return;
            }

            int id = drawerSeletedMenuItem.ItemId;

            if (id == Resource.Id.nav_AddDepartures)
            {
                // A fresh WidgetDeparturesData is what OnBackPressed inspects while AddDepartures
                // is on top; the tag and back stack name "AddDepartures" are the values it
                // compares against.
                Vm.TmpWidgetData = new WidgetDeparturesData();
                var transaction = SupportFragmentManager.BeginTransaction();
                transaction.SetCustomAnimations(Resource.Animation.animate_slide_up_enter, Resource.Animation.animate_slide_up_exit, Resource.Animation.animate_slide_down_enter, Resource.Animation.animate_slide_down_exit);
                transaction.Replace(Resource.Id.fragment_container, new AddDepartures(), "AddDepartures");
                transaction.AddToBackStack("AddDepartures");
                transaction.Commit();
            }
            else if (id == Resource.Id.nav_AddRoute)
            {
                Vm.TmpWidgetData = new WidgetRouteData();
                var transaction = SupportFragmentManager.BeginTransaction();
                transaction.SetCustomAnimations(Resource.Animation.animate_slide_up_enter, Resource.Animation.animate_slide_up_exit, Resource.Animation.animate_slide_down_enter, Resource.Animation.animate_slide_down_exit);
                transaction.Replace(Resource.Id.fragment_container, new AddRoutes(), "AddRoutes");
                transaction.AddToBackStack("AddRoutes");
                transaction.Commit();
            }
            else if (id == Resource.Id.nav_Customization)
            {
                // Resets the saved flag so the Customization page starts its permission step
                // again.
                DataStoreHelper.SaveValue("RequestPermissionsCustomizationPassed", false);
                var transaction = SupportFragmentManager.BeginTransaction();
                transaction.SetCustomAnimations(Resource.Animation.animate_slide_up_enter, Resource.Animation.animate_slide_up_exit, Resource.Animation.animate_slide_down_enter, Resource.Animation.animate_slide_down_exit);
                transaction.Replace(Resource.Id.fragment_container, new Customization(), "Customization");
                transaction.AddToBackStack("Customization");
                transaction.Commit();
            }
            else if (id == Resource.Id.nav_settings)
            {
                var transaction = SupportFragmentManager.BeginTransaction();
                transaction.SetCustomAnimations(Resource.Animation.animate_slide_up_enter, Resource.Animation.animate_slide_up_exit, Resource.Animation.animate_slide_down_enter, Resource.Animation.animate_slide_down_exit);
                transaction.Replace(Resource.Id.fragment_container, new SettingsPage(), "SettingsPage");
                transaction.AddToBackStack("SettingsPage");
                transaction.Commit();
            }
            else if (id == Resource.Id.nav_FirstLaunch)
            {
                // Sets the first-launch flag, starts FirstLaunch and finishes this activity, which
                // still runs OnPause and so saves config and updates widgets.
                DataStoreHelper.SaveValue("FirstTimeLaunch", true);
                StartActivity(new Intent(this, typeof(FirstLaunch)));
                Finish();
            }
            else if (id == Resource.Id.nav_buyPremium)
            {
                // The flag makes the resume that follows the purchase screen recheck the purchase
                // state and remove the banner if the product is now owned.
                buyPremiumFlag = true;
                RunOnUiThread(async () => await InAppPurchase());
            }
            else if (id == Resource.Id.nav_feedback)
            {
                // Opens the system share chooser with the app's version name in the subject line.
                var intent = new Intent(Intent.ActionSend);
                intent.SetType("application/octet-stream");
                intent.PutExtra(Intent.ExtraEmail, new String[] { "feedback@mail.example" });
                intent.PutExtra(Intent.ExtraSubject, "MyDepartures " + PackageManager.GetPackageInfo(PackageName, 0).VersionName);
                StartActivity(intent);
            }
            else if (id == Resource.Id.nav_about)
            {
                var dialog_about = new Dialog_About();
                dialog_about.Show(SupportFragmentManager, "dialog_fragment");
            }
        }
        
        private void Vm_UserErrorMessage(Exception ex)
        {
            // Anchored on the drawer layout, so the snackbar appears over whichever page is
            // showing.
            Google.Android.Material.Snackbar.Snackbar.Make(drawer, ex.Message, Google.Android.Material.Snackbar.Snackbar.LengthLong).Show();
        }

        private void LoadBanner(bool ForceRequest = false)
        {
            // Builds a banner only when none exists or a rebuild is forced; with ForceRequest the
            // old banner is destroyed first. The single | gives the same result on two bools.
            if (adView == null | ForceRequest)
            {
                try
                {
                    if (ForceRequest && adView != null)
                    {
                        adView.Destroy();
                        adView = null;
                    }

                    adView = new AdView(this);
                    adView.AdUnitId = Resources.GetString(Resource.String.ad_unit_id_test);
                    AdRequest adRequestAdmob;

                    // Without obtained consent the AdMob request carries the "npa" extra for
                    // non-personalized ads, and the AdColony options are marked GDPR-required with
                    // the consent string set here.
                    if (gdprHelper_ConsentSDK.UserConsentStatus != ConsentStatus.Obtained)
                    {
                        var s = Com.Google.Ads.Mediation.Adcolony.AdColonyMediationAdapter.AppOptions;
                        s.SetGDPRRequired(true);
                        s.SetGDPRConsentString("1");
                        var extras = new Bundle();
                        extras.PutString("npa", "1");
                        adRequestAdmob = new AdRequest.Builder().AddNetworkExtrasBundle(Java.Lang.Class.FromType(typeof(Google.Ads.Mediation.Admob.AdMobAdapter)), extras).Build();
                    }
                    else
                    {
                        adRequestAdmob = new AdRequest.Builder().Build();
                    }

                    // The container is emptied first so it never holds more than one banner.
                    ad_view_container.RemoveAllViews();
                    ad_view_container.AddView(adView);
                    // The size is set before LoadAd so the request is made for the current width.
                    AdSize adSize = GetAdSize();
                    adView.AdSize = adSize;
                    adView.LoadAd(adRequestAdmob);
                    adView.AdListener = new MyAdListener(adView);
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                    Dictionary<string, string> properties = new Dictionary<string, string>();
                    // The analytics event records whether the failure happened before or after the
                    // AdView was created.
                    properties.Add("AdView", adView == null ? "AdView == NULL!" : "AdView ok");
                    Analytics.TrackEvent("AdsLoadBanner", properties);
                }
            }
        }

        private AdSize GetAdSize()
        {
            AdSize adSize = null;

            try
            {
                // Determine the screen width (less decorations) to use for the ad width.
                Display display = WindowManager.DefaultDisplay;
                DisplayMetrics outMetrics = new DisplayMetrics();
                display.GetMetrics(outMetrics);

                float widthPixels = outMetrics.WidthPixels;
                float density = outMetrics.Density;

                int adWidth = (int)(widthPixels / density);

                // Get adaptive ad size and return for setting on the ad view.
                adSize = AdSize.GetCurrentOrientationAnchoredAdaptiveBannerAdSize(this, adWidth);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }

            return adSize;
        }

        public void ShowConsentForm()
        {
            // Part of IShowConsentForm; runs the consent SDK's initialisation again, which also
            // raises ConsentInfoUpdated and so triggers the OnResume handler if one is attached.
            if (gdprHelper_ConsentSDK != null)
            {
                gdprHelper_ConsentSDK.Initialise();
            }
        }

        #region Inappbilling
        private string id = string.Empty;

        /// <summary>
        /// Connects, reads owned in-app purchases and returns Purchased if any of them has the
        /// product id "premium_noads", or FreeTrial otherwise, including when the list is null. A
        /// failed connection or any exception gives Unknown.
        /// </summary>
        private async Task<PurchaseState> CheckPurchaseState()
        {
            var billing = CrossInAppBilling.Current;

            try
            {
                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);

                if (!connected)
                {
                    //couldn't connect
                    return PurchaseState.Unknown;
                }

                //check purchases
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

                if (purchases != null)
                {
                    if (purchases.Any(x => x.ProductId == "premium_noads"))
                    {
                        return PurchaseState.Purchased;
                    }
                }

                return PurchaseState.FreeTrial;
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                Crashes.TrackError(purchaseEx);
                return PurchaseState.Unknown;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return PurchaseState.Unknown;
            }
            finally
            {
                // Runs on every path, including the early return and both catches, so the
                // connection is always released.
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Connects, launches the Play purchase screen for "premium_noads" and marks the view model
        /// Purchased on success. Each failure shows a toast on the UI thread and returns false.
        /// </summary>
        private async Task<bool> InAppPurchase()
        {
            var billing = CrossInAppBilling.Current;

            try
            {
                const string productId = "premium_noads";

                var connected = await billing.ConnectAsync(ItemType.InAppPurchase);

                if (!connected)
                {
                    RunOnUiThread(() => Toast.MakeText(this, GetString(Resource.String.inAppBilling_PurchaseError).ToString() + "\n\n" + GetString(Resource.String.main_NoInternetConnectionText).ToString(), ToastLength.Long).Show());
                    return false;
                }

                // Awaits the user's action in the purchase screen; a null result is treated as a
                // failed or cancelled purchase.
                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase, "apppayload");

                if (purchase == null)
                {
                    RunOnUiThread(() => Toast.MakeText(this, GetString(Resource.String.inAppBilling_PurchaseError), ToastLength.Long).Show());
                    return false;
                }
                else
                {
                    var id = purchase.Id;
                    var token = purchase.PurchaseToken;
                    var state = purchase.State;

                    // Only the in-memory view model is set here; the following OnResume, forced by
                    // buyPremiumFlag, rechecks with billing and removes the banner.
                    Vm.Premium_noAds = PurchaseState.Purchased;
                    return true;
                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                Crashes.TrackError(purchaseEx);
                // The toast adds the billing exception's message to the generic purchase error
                // text.
                RunOnUiThread(() => Toast.MakeText(this, GetString(Resource.String.inAppBilling_PurchaseError) + "\n\n" + purchaseEx.Message, ToastLength.Long).Show());
                return false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                RunOnUiThread(() => Toast.MakeText(this, GetString(Resource.String.inAppBilling_PurchaseError) + "\n\n" + ex.Message, ToastLength.Long).Show());
                return false;
            }
            finally
            {
                // As in CheckPurchaseState, the billing connection is closed on every path.
                await billing.DisconnectAsync();
            }
        }
        #endregion Inappbilling
    }
}
