/*
 * Builds the screen where the stop of a departures widget is searched for and chosen, working on
 * the view model's TmpWidgetData. OnCreateView finds the views, backs the station list with that
 * widget's Stations and wires the search button to ApiCallCommand. OnResume attaches the text
 * binding and event handlers, and OnPause detaches them, saves the widget configuration and may
 * request the first departures. A change reported by the binding copies the typed text back and
 * hides the results until ConnectionsUpdated shows and refreshes them. The input's end icon opens
 * MapFragment to pick a point, and a three-step help overlay runs until it has been finished once.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Button;
using Google.Android.Material.TextField;
using GalaSoft.MvvmLight.Helpers;
using myDepartures.Adapters;
using myDepartures.BindingExtensions;
using myDepartures.Model;
using myDepartures.Model_HereAPI2;
using myDepartures.ViewModel;
using Plugin.CurrentActivity;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace myDepartures.Fragments
{
    [Android.Runtime.Register("com.example.mydepartures.AddWidget")]
    public class AddDepartures : Fragment
    {
        /// <summary>
        /// Holds the bindings made in attachBinding so that detachBinding can detach them in
        /// OnPause.
        /// </summary>
        private List<Binding> bindings = new List<Binding>();
        private MyItemOnClickListener iconClickListener;
        private TextInputEditText departure_txtBox;
        private MaterialButton search_btn;
        private LinearLayout resultsLayout;
        private RecyclerView stationsList;
        private TextInputLayout departure_layout;
        private RelativeLayout helpLayout;
        private Button next_btn;
        private TextView helpText;
        private TextInputLayout helpInput_layout;
        private TextInputEditText help_txtBox;
        /// <summary>
        /// Counts help steps already taken: 0 before the second hint is shown, and 3 once the
        /// overlay has been hidden and the flag saved.
        /// </summary>
        private int helpStep;
        /// <summary>
        /// Holds the Next button lambda so that OnPause can remove the same delegate it added.
        /// </summary>
        private EventHandler helpClick;
        private StationAdapter adapter;

        /// <summary>
        /// Shared view model from the locator; this screen reads and writes the widget held in its
        /// TmpWidgetData.
        /// </summary>
        public MainViewModel Vm => App.Locator.MainVM;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.add_widget, null);

            departure_txtBox = view.FindViewById<TextInputEditText>(Resource.Id.departure_txtBox);
            search_btn = view.FindViewById<MaterialButton>(Resource.Id.search_btn);
            resultsLayout = view.FindViewById<LinearLayout>(Resource.Id.resultsLayout);
            stationsList = view.FindViewById<RecyclerView>(Resource.Id.stationList);
            departure_layout = view.FindViewById<TextInputLayout>(Resource.Id.departure_layout);
            helpLayout = view.FindViewById<RelativeLayout>(Resource.Id.helpLayout);
            next_btn = view.FindViewById<Button>(Resource.Id.help_btn);
            helpText = view.FindViewById<TextView>(Resource.Id.helpText);
            helpInput_layout = view.FindViewById<TextInputLayout>(Resource.Id.helpInput_layout);
            help_txtBox = view.FindViewById<TextInputEditText>(Resource.Id.help_txtBox);

            RecyclerView.LayoutManager mLayoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            stationsList.SetLayoutManager(mLayoutManager);

            // The adapter shares the Stations collection of the widget being edited, so
            // TmpWidgetData must be a WidgetDeparturesData here: the as cast gives null for any
            // other type.
            adapter = new StationAdapter(Activity, (Vm.TmpWidgetData as WidgetDeparturesData).Stations, stationsList);
            stationsList.SetAdapter(adapter);

            // SetCommand runs ApiCallCommand on the same Click event as Search_btn_Click, so one
            // tap both hides the keyboard and starts the search. It cannot be unhooked, so it is
            // set once for each view rather than on each resume.
            search_btn.SetCommand("Click", Vm.ApiCallCommand);

            return view;
        }

        public override void OnResume()
        {
            // The binding is attached before the refresh so the text box already shows the stored
            // search text.
            attachBinding();

            refreshResults();

            Vm.ConnectionsUpdated += Vm_ConnectionsUpdated;

            // A new listener is made on each resume; OnPause unsubscribes this fragment's handler
            // from it.
            iconClickListener = new MyItemOnClickListener();
            departure_layout.SetEndIconOnClickListener(iconClickListener);
            iconClickListener.OnClickEvent += IconClickListener_OnClickEvent;

            // The title is the widget's name, or the new-widget string when the name is null or
            // empty.
            if (Activity != null)
            {
                (Activity as AppCompatActivity).SupportActionBar.Title = string.IsNullOrEmpty(Vm.TmpWidgetData.Name) ? Resources.GetString(Resource.String.new_changewidget) : Vm.TmpWidgetData.Name;
            }

            // The overlay is shown until the "AddStopWizardPassed" flag is saved at the third
            // step.
            if (!DataStoreHelper.LoadValueBool("AddStopWizardPassed", false))
            {
                helpLayout.Visibility = ViewStates.Visible;

                Android.OS.Handler h = new Android.OS.Handler();
                // Each call moves the wizard one step: at 0 the help text turns red and step two's
                // hint is shown; at 1 it turns grey, the end icon is tinted red and step three's
                // hint is shown; at 2 the overlay is hidden and the flag saved. Calls after the
                // third only raise helpStep.
                Action myAction = () =>
                {
                    if (helpStep == 0)
                    {
                        help_txtBox.SetTextColor(Color.Red);
                        helpText.Text = Resources.GetString(Resource.String.addstop_wizard_step2);
                    }
                    if (helpStep == 1)
                    {
                        help_txtBox.SetTextColor(Color.DarkGray);
                        helpInput_layout.EndIconDrawable.SetTint(Color.Red);
                        helpText.Text = Resources.GetString(Resource.String.addstop_wizard_step3);
                    }
                    if (helpStep == 2)
                    {
                        helpLayout.Visibility = ViewStates.Gone;
                        DataStoreHelper.SaveValue("AddStopWizardPassed", true);
                    }

                    helpStep++;
                };

                // Only the first step runs by itself, 500 ms after resume; later steps come from
                // the Next button. Because helpStep is a field, a resume after partial progress
                // does not post it again.
                if (helpStep == 0)
                    h.PostDelayed(myAction, 500);

                // Kept in a field and removed in OnPause, so each resume adds the one handler.
                next_btn.Click += helpClick = (object sender, EventArgs e) => { myAction(); };
            }

            base.OnResume();
        }

        /// <summary>
        /// Opens the map in "departure" mode. When a location was already chosen its coordinates
        /// are passed so the map centres there; without them MapFragment reads both as 0 and falls
        /// back to the user's location.
        /// </summary>
        private void IconClickListener_OnClickEvent(object sender, EventArgs e)
        {
            Bundle bundle = new Bundle();
            bundle.PutString("type", "departure");
            MapFragment fragment = new MapFragment();

            if (Vm.TmpWidgetData.StopDepartureLocation != null)
            {
                bundle.PutDouble("lat", Vm.TmpWidgetData.StopDepartureLocation.Location.Latitude);
                bundle.PutDouble("lon", Vm.TmpWidgetData.StopDepartureLocation.Location.Longitude);
            }

            if (bundle != null)
            {
                fragment.Arguments = bundle;
            }

            FragmentTransaction transaction = Activity.SupportFragmentManager.BeginTransaction();

            transaction.SetCustomAnimations(Resource.Animation.enter_right_to_left,
                Resource.Animation.exit_right_to_left,
                Resource.Animation.enter_left_to_right,
                Resource.Animation.exit_left_to_right);

            transaction.Replace(Resource.Id.fragment_container, fragment, "MapFragment");
            // Putting the map on the back stack lets Back return here, where OnResume attaches the
            // binding and handlers again.
            transaction.AddToBackStack(null);

            transaction.Commit();
        }

        /// <summary>
        /// Raised once the search returns; both the results panel and the list are shown before the
        /// adapter is refreshed.
        /// </summary>
        private void Vm_ConnectionsUpdated(object sender, EventArgs e)
        {
            resultsLayout.Visibility = stationsList.Visibility = ViewStates.Visible;
            refreshResults();
        }

        /// <summary>
        /// Unhooks everything OnResume added, saves the widget configuration, and resets FilterMode
        /// to false on every station of the widget.
        /// </summary>
        public override void OnPause()
        {
            detachBinding();

            Vm.SaveWidgetConfigCommand.Execute(null);

            (Vm.TmpWidgetData as WidgetDeparturesData).Stations.ToList().ForEach(x => x.FilterMode = false);

            Vm.ConnectionsUpdated -= Vm_ConnectionsUpdated;
            iconClickListener.OnClickEvent -= IconClickListener_OnClickEvent;
            next_btn.Click -= helpClick;

            SoftKeyboardHelper.HideSoftKeyboard(Activity);

            // The first departures are fetched only for a widget never updated (UpdateTime at its
            // default), with no departures yet and at least one requested transport. IndexOf gives
            // -1 when the widget is not in WidgetCollection, and that value is passed on as is.
            if ((Vm.TmpWidgetData as WidgetDeparturesData).UpdateTime == default
                && (Vm.TmpWidgetData as WidgetDeparturesData).AllDepartures.Count == 0
                && (Vm.TmpWidgetData as WidgetDeparturesData).RequestedTransport.Count > 0)
            {
                int collectionPosition = Vm.WidgetCollection.IndexOf(Vm.TmpWidgetData);
                Vm.GetNextDepartureCommand.Execute(collectionPosition);
            }

            base.OnPause();
        }

        private void attachBinding()
        {
            departure_txtBox.TextChanged += Departure_txtBox_TextChanged;

            search_btn.Click += Search_btn_Click;

            // When the source changes, the stored text and its error are shown in the box. When
            // the target changes, the departure text is copied back, the chosen location and error
            // are cleared, and the results are hidden until the next search.
            Binding binding = this
                .SetBinding(() => Vm.TmpWidgetData.SearchStringDeparture)
                .WhenSourceChanges(() =>
                {
                    departure_txtBox.Text = Vm.TmpWidgetData.SearchStringDeparture;
                    departure_layout.Error = Vm.TmpWidgetData.SearchErrorDeparture;
                })
                .WhenTargetChanges(() =>
                {
                    Vm.TmpWidgetData.SearchStringDeparture = departure_txtBox.Text;
                    Vm.TmpWidgetData.StopDepartureLocation = null;
                    Vm.TmpWidgetData.SearchErrorDeparture = null;
                    stationsList.SetBackgroundColor(Color.Transparent);

                    // The arrival fields are reset as well, so a new departure text drops any
                    // earlier arrival choice.
                    Vm.TmpWidgetData.SearchStringArrival = "";
                    Vm.TmpWidgetData.StopArrivalLocation = null;
                    Vm.TmpWidgetData.SearchErrorArrival = null;
                    stationsList.SetBackgroundColor(Color.Transparent);

                    resultsLayout.Visibility = ViewStates.Gone;
                    stationsList.Visibility = ViewStates.Gone;
                });

            bindings.Add(binding);
        }

        /// <summary>
        /// Only hides the keyboard; the search itself is ApiCallCommand, hooked to the same click
        /// in OnCreateView.
        /// </summary>
        private void Search_btn_Click(object sender, EventArgs e)
        {
            SoftKeyboardHelper.HideSoftKeyboard(Activity);
        }

        private void Departure_txtBox_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // The button is enabled only while the box holds text; null or empty text disables it.
            search_btn.Enabled = !string.IsNullOrEmpty(e.Text?.ToString()) ? true : false;
        }

        /// <summary>
        /// Reverses attachBinding: bindings are detached and both event handlers removed.
        /// </summary>
        private void detachBinding()
        {
            bindings.ForEach(x => x.Detach());

            departure_txtBox.TextChanged -= Departure_txtBox_TextChanged;

            search_btn.Click -= Search_btn_Click;
        }

        /// <summary>
        /// Redraws the whole list, as the adapter reads the shared Stations collection directly.
        /// </summary>
        private void refreshResults()
        {
            adapter.NotifyDataSetChanged();
        }
    }

    /// <summary>
    /// Adapts the Java click listener interface to a C# event, so a fragment can subscribe and
    /// unsubscribe with += and -=.
    /// </summary>
    public class MyItemOnClickListener : Java.Lang.Object, View.IOnClickListener
    {
        public event EventHandler OnClickEvent;

        public void OnClick(View v)
        {
            // With no subscriber the click does nothing.
            OnClickEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
