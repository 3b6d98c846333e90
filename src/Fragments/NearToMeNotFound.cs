/*
 * Shows the not-found layout with a retry button. A tap clears the user location in NearToMeVM and
 * replaces this screen with NearToMeLoading in the near-to-me container.
 */
using System;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace myDepartures.Fragments
{
    [Register("com.tom.mydepartures.NearToMeNotFound")]
    public class NearToMeNotFound : AndroidX.Fragment.App.Fragment
    {
        private Button btnTryAgain;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.neartome_departureslist_notfound, null);
            btnTryAgain = view.FindViewById<Button>(Resource.Id.neartome_depLoc_tryagain_btn);
            return view;
        }

        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Subscribed on resume and removed on pause, so the handler is attached once while the
            // screen is shown.
            btnTryAgain.Click += BtnTryAgain_Click;
        }

        private void BtnTryAgain_Click(object sender, EventArgs e)
        {
            // Cleared before NearToMeLoading takes over; no back-stack entry is added, so Back
            // does not return here.
            App.Locator.NearToMeVM.UserLocation = null;

            var transaction = Activity.SupportFragmentManager.BeginTransaction();
            NearToMeLoading frag = new NearToMeLoading();
            transaction.Replace(Resource.Id.fragment_nearToMe, frag);
            transaction.Commit();
        }

        public override void OnPause()
        {
            base.OnPause();
            btnTryAgain.Click -= BtnTryAgain_Click;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
        }
    }
}
