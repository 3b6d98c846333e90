/*
 * Lists the nearby boards from the view model's BoardsFiltered so the user can pick a station, and
 * hands the user's location to the adapter. Tapping a row replaces this screen in
 * fragment_nearToMe with NearToMeDepartures for that board. That change is added to the back
 * stack, so back returns to this list. While the screen is resumed, each ConnectionsUpdated event
 * redraws the list, and an existing but empty board list triggers a new fetch.
 */
using System;
using Android.OS;
using Android.Locations;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.Core.Content;
using AndroidX.AppCompat.App;
using Android.Content;
using myDepartures.Model;
using System.Threading;
using myDepartures.Adapters;
using myDepartures.Model_HereAPI2;
using myDepartures.ViewModel;
using Java.Util.Functions;

namespace myDepartures.Fragments
{
    [Register("com.example.mydepartures.NearToMeSelectStation")]
    public class NearToMeSelectStation : Fragment
    {
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        private RecyclerView stationsList;
        private BoardAdapter stationsAdapter;
        public NearToMeViewModel NearToMeVM => App.Locator.NearToMeVM;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.selectstation_fragment_layout, null);
            stationsList = view.FindViewById<RecyclerView>(Resource.Id.selectStationList);

            RecyclerView.LayoutManager stationManager = new LinearLayoutManager(this.Context, LinearLayoutManager.Vertical, false);
            stationsList.SetLayoutManager(stationManager);
            // UserLocation is assigned once here, when the view is created.
            stationsAdapter = new BoardAdapter(this.Activity, NearToMeVM.WidgetDeparturesData.BoardsFiltered, stationsList) { UserLocation = NearToMeVM.UserLocation };
            stationsList.SetAdapter(stationsAdapter);

            return view;
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
        }

        public override void OnResume()
        {
            base.OnResume();


            stationsAdapter.ItemClick += StationsAdapter_ItemClick;
            NearToMeVM.ConnectionsUpdated += NearToMeVM_ConnectionsUpdated;

            // Only an existing, empty Boards list triggers a fetch. If WidgetDeparturesData or
            // Boards is null, the expression is null, which is not equal to 0, so nothing runs.
            if (NearToMeVM.WidgetDeparturesData?.Boards?.Count == 0)
                NearToMeVM.GetNextDepartureCommand.Execute(null);
        }


        /// <summary>
        /// The clicked position is in the filtered list the adapter shows; the board's index in
        /// Boards is passed on.
        /// </summary>
        private void StationsAdapter_ItemClick(object sender, int e)
        {
            FragmentTransaction fragmentTransaction = Activity.SupportFragmentManager.BeginTransaction();
            NearToMeDepartures nearToMeDeparturesFragment = new NearToMeDepartures();
            Bundle arguments = new Bundle();
            // Example: if filtered row 0 is Boards[2], BoardIndex is 2. IndexOf gives -1 if the
            // filtered board is not in Boards.
            arguments.PutInt("BoardIndex", NearToMeVM.WidgetDeparturesData.Boards.IndexOf(NearToMeVM.WidgetDeparturesData.BoardsFiltered[e]));
            nearToMeDeparturesFragment.Arguments = arguments;
            fragmentTransaction.Replace(Resource.Id.fragment_nearToMe, nearToMeDeparturesFragment);
            fragmentTransaction.AddToBackStack(null);
            fragmentTransaction.Commit();
        }

        private void NearToMeVM_ConnectionsUpdated(object sender, EventArgs e)
        {
            // The whole list is refreshed, because the event carries no detail of what changed.
            stationsAdapter.NotifyDataSetChanged();
        }


        public override void OnPause()
        {
            cancellationTokenSource?.Cancel();
            stationsAdapter.ItemClick -= StationsAdapter_ItemClick;
            NearToMeVM.ConnectionsUpdated -= NearToMeVM_ConnectionsUpdated;
            base.OnPause();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
        }

    }
}
