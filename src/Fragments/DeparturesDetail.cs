/*
 * Shows the departures of the entry in the main view model's TmpWidgetData as a vertical list. A
 * toggle group switches the list between two adapters: requested departures, which is shown first,
 * and all departures. Both adapters are built once per view, so switching only swaps which one the
 * list uses. When the host activity qualifies in OnAttach it serves as the drawer interface; the
 * drawer is locked once the view is created and unlocked when the view is destroyed. OnResume
 * subscribes the toggle handler and sets the action bar title to the entry's name, and OnPause
 * detaches the bindings and removes the handler, so toggling is handled only while resumed.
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
using System.Runtime;

using Microsoft.AppCenter.Crashes;
using Android.Content;

namespace myDepartures.Fragments
{
    [Register("com.example.mydepartures.DeparturesDetail")]
    public class DeparturesDetail : Fragment
    {
        private List<Binding> bindings = new List<Binding>();

        private IDrawerInterface drawerInterface;

        public MainViewModel Vm => App.Locator.MainVM;

        private RecyclerView departuresList;
        private MaterialButtonToggleGroup toggleButtons;

        private TimetableNestedAdapter adapterAll;
        private TimetableNestedAdapter adapterFiltered;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.board_page_layout, null);
            departuresList = view.FindViewById<RecyclerView>(Resource.Id.departuresList);
            toggleButtons = view.FindViewById<MaterialButtonToggleGroup>(Resource.Id.toggleButtons);

            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(this.Context, LinearLayoutManager.Vertical, false);
            departuresList.SetLayoutManager(layoutManager);
            // TmpWidgetData must be a WidgetDeparturesData here: for any other type the as cast
            // gives null, and reading AllDepartures then throws.
            adapterAll = new TimetableNestedAdapter(this.Activity, (Vm.TmpWidgetData as WidgetDeparturesData).AllDepartures);
            adapterFiltered = new TimetableNestedAdapter(this.Activity, (Vm.TmpWidgetData as WidgetDeparturesData).RequestedDepartures);
            departuresList.SetAdapter(adapterFiltered);

            // OnAttach runs before OnCreateView, so by this point drawerInterface is either set or
            // left null, and null skips the lock.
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

            DataStoreHelper.SaveValue("DetailPage_ID", string.Empty);

            attachBinding();

            toggleButtons.ButtonChecked += ToggleButtons_ButtonChecked;

            // Activity is null when the fragment is detached. The host must also be an
            // AppCompatActivity with a support action bar for the title to be set.
            if (this.Activity != null)
            {
                (this.Activity as AppCompatActivity).SupportActionBar.Title = Vm.TmpWidgetData.Name;
            }



            base.OnResume();


        }

        public override void OnPause()
        {
            detachBinding();
            toggleButtons.ButtonChecked -= ToggleButtons_ButtonChecked;
            base.OnPause();
        }
        private void ToggleButtons_ButtonChecked(object sender, MaterialButtonToggleGroup.ButtonCheckedEventArgs e)
        {

            // P1 is the button id and P2 is whether that button became checked. Pressing All
            // raises two events: one unchecking Requested, which is ignored here, and one checking
            // All, which swaps in adapterAll. The true argument recycles the rows of the previous
            // adapter.
            if (e.P1 == Resource.Id.btn_Requested)
            {
                if (e.P2)
                {
                    departuresList.SwapAdapter(adapterFiltered,true);
                }

            }

            if (e.P1 == Resource.Id.btn_All)
            {
                if (e.P2)
                {
                    departuresList.SwapAdapter(adapterAll, true);
                }
            }
        }


        public override void OnDestroyView()
        {
            base.OnDestroyView();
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
