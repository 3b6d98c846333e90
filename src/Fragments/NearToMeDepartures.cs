/*
 * Lists the departures of one board from NearToMeVM.WidgetDeparturesData, chosen by the BoardIndex
 * argument, and lets the user narrow the list with filter chips. Tapping a headsign, transport
 * type or line in an adapter row adds a tagged chip unless a chip with the same text is already
 * shown. Adding or removing any chip rebuilds a filter string that is passed to the adapter's
 * filter, and closing a chip goes through OnClick, which removes it. Each resume fetches the
 * location under a new cancellation token, which is cancelled on pause, and then runs the
 * next-departure command.
 */
using System;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Google.Android.Material.AppBar;
using myDepartures.Adapters;
using AndroidX.AppCompat.App;
using myDepartures.ViewModel;
using Google.Android.Material.Chip;
using myDepartures.Model_HereAPI2;
using System.Linq;
using System.Threading;
using System.Diagnostics;

namespace myDepartures.Fragments
{
    [Register("com.tom.mydepartures.NearToMeDepartures")]
    public class NearToMeDepartures : AndroidX.Fragment.App.Fragment, View.IOnClickListener
    {
        private ChipGroup chipGroup;
        private RecyclerView departuresList;
        private TimetableNestedAdapter departuresAdapter;
        /// <summary>
        /// OnPause cancels the current location lookup; each resume starts a new token source.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Index into WidgetDeparturesData.Boards, 0 when there are no arguments or no BoardIndex
        /// key; every board lookup in this class uses it.
        /// </summary>
        private int boardIndex;
        public NearToMeViewModel NearToMeVM { get { return App.Locator.NearToMeVM; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var args = Arguments;
            if (args != null)
                boardIndex = args.GetInt("BoardIndex", 0);


            View view = inflater.Inflate(Resource.Layout.neartome_departureslist, null);
            departuresList = view.FindViewById<RecyclerView>(Resource.Id.timetableRecyclerView);
            chipGroup = view.FindViewById<ChipGroup>(Resource.Id.chipGroupFilters);

            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            departuresList.SetLayoutManager(layoutManager);

            // The adapter receives this board's departures when it is created; later narrowing
            // goes through the adapter's Filter rather than a new list.
            departuresAdapter = new TimetableNestedAdapter(Activity, NearToMeVM.WidgetDeparturesData.Boards[boardIndex].Departures);
            departuresList.SetAdapter(departuresAdapter);

            departuresAdapter.HeadsignClick += (object sender, string e) =>
            {
                Chip filterItem = null;

                // Chip texts are compared ignoring case, so tapping a headsign that is already
                // filtered adds nothing.
                for (int i = 0; i <= chipGroup.ChildCount - 1; i++)
                {
                    if ((chipGroup.GetChildAt(i) as Chip).Text.Equals(e, System.StringComparison.OrdinalIgnoreCase) == true)
                    {
                        filterItem = (Chip)chipGroup.GetChildAt(i);
                        break;
                    }
                }

                if (filterItem == null)
                {
                    filterItem = new Chip(Context);
                    filterItem.Text = e;
                    // The tag names the filter kind that ApplyFilter reads back.
                    filterItem.Tag = "Headsign";
                    filterItem.CloseIconVisible = true;
                    // Close-icon taps reach OnClick, which removes the chip.
                    filterItem.SetOnCloseIconClickListener(this);

                    chipGroup.AddView(filterItem);
                }
            };

            departuresAdapter.TransportTypeClick += (object sender, string e) =>
            {
                Chip filterItem = null;

                for (int i = 0; i <= chipGroup.ChildCount - 1; i++)
                {
                    if ((chipGroup.GetChildAt(i) as Chip).Text.Equals(e, System.StringComparison.OrdinalIgnoreCase) == true)
                    {
                        filterItem = (Chip)chipGroup.GetChildAt(i);
                        break;
                    }
                }

                if (filterItem == null)
                {
                    filterItem = new Chip(Context);
                    filterItem.Tag = "TransportType";
                    filterItem.CloseIconVisible = true;
                    filterItem.SetOnCloseIconClickListener(this);

                    // The tapped value is matched, ignoring case, against the bus, tram, subway
                    // and train strings to choose the chip's icon and label. The chip shows the
                    // filter-label resource rather than the raw value, and that label is the text
                    // ApplyFilter sends.
                    if (e.Equals(Context.Resources.GetString(Resource.String.bus), System.StringComparison.OrdinalIgnoreCase))
                    {
                        filterItem.SetChipIconResource(Resource.Drawable.baseline_directions_bus_black_18);
                        filterItem.Text = Context.Resources.GetString(Resource.String.nearToMe_depLoc_Filter_TransportType_bus);
                    }
                    else if (e.Equals(Context.Resources.GetString(Resource.String.tram), System.StringComparison.OrdinalIgnoreCase))
                    {
                        filterItem.SetChipIconResource(Resource.Drawable.baseline_tram_black_18);
                        filterItem.Text = Context.Resources.GetString(Resource.String.nearToMe_depLoc_Filter_TransportType_tram);
                    }
                    else if (e.Equals(Context.Resources.GetString(Resource.String.subway), System.StringComparison.OrdinalIgnoreCase))
                    {
                        filterItem.SetChipIconResource(Resource.Drawable.baseline_subway_black_18);
                        filterItem.Text = Context.Resources.GetString(Resource.String.nearToMe_depLoc_Filter_TransportType_subway);
                    }
                    else if (e.Equals(Context.Resources.GetString(Resource.String.train), System.StringComparison.OrdinalIgnoreCase))
                    {
                        filterItem.SetChipIconResource(Resource.Drawable.baseline_train_black_18);
                        filterItem.Text = Context.Resources.GetString(Resource.String.nearToMe_depLoc_Filter_TransportType_train);
                    }

                    filterItem.SetOnCloseIconClickListener(this);

                    chipGroup.AddView(filterItem);
                }
            };

            departuresAdapter.LineIdentifierClick += (object sender, string e) =>
            {
                Chip filterItem = null;

                for (int i = 0; i <= chipGroup.ChildCount - 1; i++)
                {
                    if ((chipGroup.GetChildAt(i) as Chip).Text.Equals(e, System.StringComparison.OrdinalIgnoreCase) == true)
                    {
                        filterItem = (Chip)chipGroup.GetChildAt(i);
                        break;
                    }
                }

                if (filterItem == null)
                {
                    filterItem = new Chip(Context);
                    filterItem.Text = e;
                    filterItem.Tag = "LineIdentifier";
                    filterItem.CloseIconVisible = true;
                    filterItem.SetOnCloseIconClickListener(this);

                    chipGroup.AddView(filterItem);
                }
            };

            // Filtering depends only on which chips the group holds: additions from the click
            // handlers and removals from OnClick both arrive here.
            chipGroup.ChildViewAdded += (object sender, ViewGroup.ChildViewAddedEventArgs e) =>
            {
                ApplyFilter();
            };

            chipGroup.ChildViewRemoved += (object sender, ViewGroup.ChildViewRemovedEventArgs e) =>
            {
                ApplyFilter();
            };

            CollapsingToolbarLayout appBar = view.FindViewById<CollapsingToolbarLayout>(Resource.Id.collapsingToolbarNearToMe);
            // The title is null when the board has no place.
            appBar.Title = NearToMeVM.WidgetDeparturesData.Boards[boardIndex].Place?.Name;

            var toolbar = view.FindViewById<MaterialToolbar>(Resource.Id.mainToolbar);
            // The fragment's own toolbar becomes the activity's action bar, with the up arrow
            // shown.
            if (toolbar != null)
            {
                (Activity as AppCompatActivity).SetSupportActionBar(toolbar);
                ((Activity as AppCompatActivity).SupportActionBar).SetDisplayHomeAsUpEnabled(true);
            }

            return view;
        }

        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);
        }

        public override async void OnResume()
        {
            base.OnResume();
            HasOptionsMenu = true;

            // GetNextDepartureCommand runs only after GetLocation completes. Because OnResume is
            // async void, the caller does not wait for either step.
            cancellationTokenSource = new CancellationTokenSource();
            await NearToMeVM.GetLocation(cancellationTokenSource.Token);
            NearToMeVM.GetNextDepartureCommand.Execute(null);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_item_map:
                    // The map opens read-only, and lat and lon are added only when the board's
                    // place and location exist.
                    var bundle = new Bundle();
                    bundle.PutBoolean("readOnly", true);
                    if (NearToMeVM.WidgetDeparturesData.Boards[boardIndex]?.Place?.Location?.Lat != null)
                        bundle.PutDouble("lat", NearToMeVM.WidgetDeparturesData.Boards[boardIndex].Place.Location.Lat);
                    if (NearToMeVM.WidgetDeparturesData.Boards[boardIndex]?.Place?.Location?.Lng != null)
                        bundle.PutDouble("lon", NearToMeVM.WidgetDeparturesData.Boards[boardIndex].Place.Location.Lng);

                    var fragment = new MapFragment();
                    if (bundle != null)
                        fragment.Arguments = bundle;

                    // Replaces the near-to-me container and adds the change to the back stack, so
                    // Back returns to this list. The four animations are, in order, enter, exit,
                    // pop enter and pop exit.
                    var transaction = Activity.SupportFragmentManager.BeginTransaction();
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right_fragment, Resource.Animation.slide_out_right_fragment, Resource.Animation.slide_in_left_fragment, Resource.Animation.slide_out_left_fragment);
                    transaction.Replace(Resource.Id.fragment_nearToMe, fragment, "MapFragment");
                    transaction.AddToBackStack(null);
                    transaction.Commit();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Builds one string from every chip in group order as Kind=Text pairs joined by '|'. For
        /// example, a headsign chip "Central" followed by a line chip "12" gives
        /// "Headsign=Central|LineIdentifier=12", and no chips give an empty string. Chips with any
        /// other tag are skipped, and the three filter* locals end up holding only the last chip of
        /// each kind, while the list keeps them all.
        /// </summary>
        private void ApplyFilter()
        {
            var deps = NearToMeVM.WidgetDeparturesData.Boards[boardIndex].Departures;

            var filterHeadsign = string.Empty;
            var filterTransportType = string.Empty;
            var filterLineIdentifier = string.Empty;

            var allFilterOptions = new System.Collections.Generic.List<string>();

            for (int i = 0; i <= chipGroup.ChildCount - 1; i++)
            {
                switch ((string)(chipGroup.GetChildAt(i) as Chip).Tag)
                {
                    case "Headsign":
                        filterHeadsign = (chipGroup.GetChildAt(i) as Chip).Text;
                        allFilterOptions.Add($"Headsign={filterHeadsign}");
                        break;
                    case "TransportType":
                        filterTransportType = (chipGroup.GetChildAt(i) as Chip).Text;
                        allFilterOptions.Add($"TransportType={filterTransportType}");
                        break;
                    case "LineIdentifier":
                        filterLineIdentifier = (chipGroup.GetChildAt(i) as Chip).Text;
                        allFilterOptions.Add($"LineIdentifier={filterLineIdentifier}");
                        break;
                }
            }

            var filter = string.Join("|", allFilterOptions);
            departuresAdapter.Filter.InvokeFilter(filter);
        }

        private void StationsAdapter_ItemClick(object sender, int e)
        {
            // Swaps in the station picker without adding a back-stack entry.
            var transaction = Activity.SupportFragmentManager.BeginTransaction();
            NearToMeSelectStation frag = new NearToMeSelectStation();
            transaction.Replace(Resource.Id.fragment_nearToMe, frag);
            transaction.Commit();
        }

        public override void OnPause()
        {
            cancellationTokenSource?.Cancel();
            base.OnPause();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
        }

        public void OnClick(View v)
        {
            // v is the chip whose close icon was tapped; removing it raises ChildViewRemoved,
            // which reapplies the filter.
            chipGroup.RemoveView(v);
        }
    }
}
