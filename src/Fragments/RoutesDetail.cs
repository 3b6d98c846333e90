/*
 * Shows the routes of the entry in the main view model's TmpWidgetData as a vertical list sorted
 * by departure time. When the host activity qualifies in OnAttach it serves as the drawer
 * interface; the drawer is locked once the view is created and unlocked when the view is
 * destroyed. Each OnResume clears the stored DetailPage_ID value and sets the action bar title to
 * the entry's name. OnPause detaches the bindings.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Button;
using GalaSoft.MvvmLight.Helpers;
using myDepartures.Adapters;
using myDepartures.Model;
using myDepartures.Model_HereAPI2;
using myDepartures.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;

using Microsoft.AppCenter.Crashes;
using Android.Content;

namespace myDepartures.Fragments
{
    [Register("com.example.mydepartures.RoutesDetail")]
    public class RoutesDetail : Fragment
    {
        private List<Binding> bindings = new List<Binding>();

        private IDrawerInterface drawerInterface;

        public MainViewModel Vm => App.Locator.MainVM;

        private RecyclerView routesList;
        private RouteAdapter adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.detail_page_layout, null);

            // This layout's list carries the id departuresList.
            routesList = view.FindViewById<RecyclerView>(Resource.Id.departuresList);

            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(this.Context, LinearLayoutManager.Vertical, false);
            routesList.SetLayoutManager(layoutManager);
            // TmpWidgetData must be a WidgetRouteData, or the as cast gives null and reading
            // Routes throws. The adapter gets a new sorted list, earliest departure first, so
            // routes at 10:15 and 09:40 show 09:40 on top; equal times keep their original order.
            // Later changes to Routes do not reach this list.
            adapter = new RouteAdapter(this.Activity, (Vm.TmpWidgetData as WidgetRouteData).Routes.OrderBy(x=>x.DepartureTime).ToList());
            routesList.SetAdapter(adapter);

            // drawerInterface was set or left null in OnAttach, which runs before this. Null skips
            // the lock.
            drawerInterface?.lockDrawer();

            return view;
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            try
            {
                // Only an activity whose direct base type is AppCompatActivity is used as the
                // drawer host; a deeper subclass leaves drawerInterface null.
                if (context?.GetType()?.BaseType == typeof(AppCompatActivity))
                {
                    drawerInterface = (IDrawerInterface)context;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }

        }

        public override void OnResume()
        {

            // This runs on every resume, including a return from another screen, not only the
            // first show.
            DataStoreHelper.SaveValue("DetailPage_ID", string.Empty);

            attachBinding();

            // Activity is null when the fragment is detached. The host must be an
            // AppCompatActivity with a support action bar.
            if (this.Activity != null)
            {
                (this.Activity as AppCompatActivity).SupportActionBar.Title = Vm.TmpWidgetData.Name;
            }



            base.OnResume();


        }

        public override void OnPause()
        {
            detachBinding();
            base.OnPause();
        }
        private void ToggleButtons_ButtonChecked(object sender, MaterialButtonToggleGroup.ButtonCheckedEventArgs e)
        {

            if (e.P1 == Resource.Id.btn_Requested)
            {
                if (e.P2)
                {
                }

            }

            if (e.P1 == Resource.Id.btn_All)
            {
                if (e.P2)
                {
                }
            }
        }


        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // The drawer is unlocked after the base call. A host that did not qualify in OnAttach
            // leaves nothing to unlock.
            drawerInterface?.unlockDrawer();
        }

        private void attachBinding()
        {
        }

        private void detachBinding()
        {
            bindings.ForEach(x => x.Detach());
        }

      
    }

   
    }
