/*
 * Dialog fragment that shows the app's version name, read from the package manager, and closes on
 * its back button or on a tap outside it. The back button handler is attached in OnResume and
 * removed in OnPause, so it is registered only while the dialog is showing and never twice.
 */
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using GalaSoft.MvvmLight.Views;
using myDepartures.ViewModel;
using System;

namespace myDepartures
{
    public class Dialog_About : DialogFragment
    {
        private ImageButton btnBack;

        public MainViewModel Vm
        {
            get { return App.Locator.MainVM; }
        }

        public long TokenExpiresIn { get; set; }

        public long LastUpdate { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {


            View view = inflater.Inflate(Resource.Layout.Dialog_About, container, false);

            var txt_appVersion = view.FindViewById<TextView>(Resource.Id.txtAppVersion);
            btnBack = view.FindViewById<ImageButton>(Resource.Id.btnBack);

            PackageInfo pInfo = this.Context.PackageManager.GetPackageInfo(this.Context.PackageName, 0);
            // Text is the localised label, ": ", then the package version name.
            txt_appVersion.Text = Resources.GetString(Resource.String.dlgAbout_txtAppVersion) + ": " + pInfo.VersionName;

            // Drops the dialog's title bar; the next line lets a tap outside the dialog close it.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.SetCanceledOnTouchOutside(true);

            return view;
        }


        public override void OnResume()
        {
            base.OnResume();

            // Paired with the removal in OnPause; resuming again adds it once more.
            btnBack.Click += BtnBack_Click;
        }

        public override void OnPause()
        {
            base.OnPause();
            btnBack.Click -= BtnBack_Click;

        }

        private void BtnBack_Click(object sender, EventArgs e)
        {
            this.Dismiss(); //Close the dialog
        }
    }
}
