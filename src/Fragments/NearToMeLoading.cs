/*
 * Loading screen for nearby departures: it plays an animated location pin while the
 * NearToMeViewModel locates the user and fetches departures, then replaces itself in the
 * fragment_nearToMe container. On resume it subscribes to ConnectionsUpdated. Without
 * fine-location permission it shows an explanation dialog whose Ok button requests that
 * permission. With permission it starts the pin animation and awaits GetLocation under a fresh
 * cancellation token. Both paths then execute GetNextDepartureCommand, and the ConnectionsUpdated
 * handler picks the next screen from the number of boards found. OnPause cancels the token and
 * unsubscribes.
 */
using System;
using Android;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Google.Android.Material.Dialog;
using myDepartures.Model;
using myDepartures.Model_HereAPI2;
using myDepartures.ViewModel;
using System.Threading;
using AndroidX.Core.App;

namespace myDepartures.Fragments
{
    [Register("com.example.mydepartures.NearToMeLoading")]
    public class NearToMeLoading : Fragment
    {
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        private HereApi hereApi = new HereApi();

        public NearToMeViewModel NearToMeVM => App.Locator.NearToMeVM;
        
        private const int MY_PERMISSIONS_REQUEST_FINELOCATION = 1;
        private ImageView locationPin;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.nearto_loading_fragment_layout, null);
            locationPin = view.FindViewById<ImageView>(Resource.Id.locationPin);

            return view;
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
        }

        public override async void OnResume()
        {
            base.OnResume();

            // The handler is subscribed before any fetch starts, so an update raised during this
            // method is still handled.
            NearToMeVM.ConnectionsUpdated += NearToMeVM_ConnectionsUpdated;

            if (ContextCompat.CheckSelfPermission(this.Activity, Manifest.Permission.AccessFineLocation) != Android.Content.PM.Permission.Granted)
            {
                EventHandler<DialogClickEventArgs> okButtonEventHandler = null;
                okButtonEventHandler = (_sender, _e) =>
                {
                    // Request code 1 identifies this request in the permission result callback.
                    // The flag is stored as soon as the request is made, before the user answers.
                    ActivityCompat.RequestPermissions(this.Activity, new String[] { Manifest.Permission.AccessFineLocation }, MY_PERMISSIONS_REQUEST_FINELOCATION);
                    DataStoreHelper.SaveValue("RequestPermissionsPassed", true);
                };

                var builder = new MaterialAlertDialogBuilder(this.Context, Resource.Style.ThemeOverlay_App_MaterialAlertDialog_Information)
                    .SetTitle(Resource.String.location_alert_title)
                    .SetMessage(Resource.String.location_alert_message)
                    .SetPositiveButton("Ok", okButtonEventHandler)
                    .SetIcon(Android.Resource.Drawable.IcMenuMylocation);
                Android.App.Dialog dialog = builder.Create();
                // Touching outside the dialog does not dismiss it, so Ok is the way forward apart
                // from the back button.
                dialog.SetCanceledOnTouchOutside(false);
                dialog.Show();
            }
            else
            {
                ((AnimatedVectorDrawable)locationPin.Drawable).Start();
                // OnPause cancelled the last one (the permission prompt pauses this screen).
                cancellationTokenSource = new CancellationTokenSource();
                await NearToMeVM.GetLocation(cancellationTokenSource.Token);
            }
            // This runs on both paths. On the permission path it runs right after the dialog is
            // shown, without waiting for the user's answer or a location.
            NearToMeVM.GetNextDepartureCommand.Execute(null);
        }

        private void NearToMeVM_ConnectionsUpdated(object sender, EventArgs e)
        {
            FragmentTransaction fragmentTransaction = Activity.SupportFragmentManager.BeginTransaction();

            // If no boards were loaded, or the list is empty, NearToMeNotFound is shown. Exactly
            // one board opens NearToMeDepartures with BoardIndex 0, and two or more open
            // NearToMeSelectStation. None of these paths adds to the back stack, so back does not
            // return to this loading screen.
            if (NearToMeVM.WidgetDeparturesData.Boards == null || NearToMeVM.WidgetDeparturesData.Boards.Count == 0)
            {
                NearToMeNotFound nearToMeNotFoundFragment = new NearToMeNotFound();
                fragmentTransaction.Replace(Resource.Id.fragment_nearToMe, nearToMeNotFoundFragment);
                fragmentTransaction.Commit();
            }
            else if (NearToMeVM.WidgetDeparturesData.Boards.Count == 1)
            {
                NearToMeDepartures nearToMeDeparturesFragment = new NearToMeDepartures();
                Bundle arguments = new Bundle();
                arguments.PutInt("BoardIndex", 0);
                nearToMeDeparturesFragment.Arguments = arguments;
                fragmentTransaction.Replace(Resource.Id.fragment_nearToMe, nearToMeDeparturesFragment);
                fragmentTransaction.Commit();
            }
            else
            {
                NearToMeSelectStation nearToMeSelectfragment = new NearToMeSelectStation();
                fragmentTransaction.Replace(Resource.Id.fragment_nearToMe, nearToMeSelectfragment);
                fragmentTransaction.Commit();
            }
        }

        public override void OnPause()
        {
            // Signals the token given to the pending GetLocation call. OnResume creates a new
            // source before the next call.
            cancellationTokenSource?.Cancel();
            NearToMeVM.ConnectionsUpdated -= NearToMeVM_ConnectionsUpdated;
            base.OnPause();
        }


        public override void OnDestroyView()
        {
            base.OnDestroyView();
        }
    }
}
