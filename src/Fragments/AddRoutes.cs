/*
 * Runs the screen where the user types a departure and an arrival stop, starts a route search
 * through the shared view model and sees the found routes in a list. OnCreateView finds the views
 * and connects the adapter and the search command once per view. OnResume and OnPause add and
 * remove the bindings, event handlers and the view model's ConnectionsUpdated subscription in
 * matching pairs, so each resume must be followed by a pause before the next one. The end icon of
 * each stop field opens a MapFragment for that stop, and OnPause saves the widget configuration.
 * Until a stored flag is set, a help overlay walks through two hints.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using myDepartures.Adapters;
using myDepartures.Model;
using myDepartures.Model_HereAPI2;
using Android.Text;
using myDepartures.ViewModel;
using GalaSoft.MvvmLight.Command;
using Xamarin.Essentials;
using Android.Graphics;
using Android.Locations;
using GalaSoft.MvvmLight.Helpers;
using Android.Speech.Tts;
using AndroidX.AppCompat.App;
using AndroidX.Preference;
using GalaSoft.MvvmLight.Messaging;
using Google.Android.Material.Button;
using Google.Android.Material.TextField;
using AndroidX.CardView.Widget;
using Google.Android.Material.AppBar;

namespace myDepartures.Fragments
{
    [Android.Runtime.Register("com.example.mydepartures.AddRoute")]
    public class AddRoutes : AndroidX.Fragment.App.Fragment
    {
        TextInputEditText departure_txtBox, arrival_txtBox;
        MaterialButton search_btn;
        RecyclerView routeList;
        TextInputLayout departure_layout, arrival_layout;
        RelativeLayout helpLayout;
        Button help_btn;
        TextView helpText;
        TextInputLayout helpInput_layout;
        TextInputEditText help_txtBox;
        AppBarLayout appBarLayout;
        MyItemOnClickListener departureClickListener;
        MyItemOnClickListener arrivalClickListener;
        /// <summary>
        /// Filled by attachBinding; detachBinding calls Detach on every entry held here.
        /// </summary>
        private List<Binding> bindings = new List<Binding>();
        /// <summary>
        /// Resolved through App.Locator on each read, so every member works on the same shared view
        /// model.
        /// </summary>
        public MainViewModel Vm => App.Locator.MainVM;
        private RouteAdapter adapter;
        /// <summary>
        /// Counts help advances on this instance: 0 shows the first hint, 1 the second, 2 hides the
        /// overlay and stores the flag. Being a field, it keeps its value across resumes of the
        /// same fragment.
        /// </summary>
        private int helpStep;
        /// <summary>
        /// Holds the current help click delegate so OnPause can remove exactly the handler that
        /// OnResume added.
        /// </summary>
        private EventHandler helpClick;
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated without a parent, so the root's layout parameters are not resolved against
            // the container.
            View view = inflater.Inflate(Resource.Layout.AddRoute, null);

            departure_txtBox = view.FindViewById<TextInputEditText>(Resource.Id.departureStop_txtBox);
            arrival_txtBox = view.FindViewById<TextInputEditText>(Resource.Id.arrivalStop_txtBox);
            search_btn = view.FindViewById<MaterialButton>(Resource.Id.search_btn);
            routeList = view.FindViewById<RecyclerView>(Resource.Id.routelist);

            departure_layout = view.FindViewById<TextInputLayout>(Resource.Id.departureStop_txtLayout);
            arrival_layout = view.FindViewById<TextInputLayout>(Resource.Id.arrivalStop_txtLayout);

            helpLayout = view.FindViewById<RelativeLayout>(Resource.Id.help_layout);
            help_btn = view.FindViewById<Button>(Resource.Id.help_btn);
            helpText = view.FindViewById<TextView>(Resource.Id.help_text);
            helpInput_layout = view.FindViewById<TextInputLayout>(Resource.Id.departureStop_txtLayout34);
            help_txtBox = view.FindViewById<TextInputEditText>(Resource.Id.departureStop_txtBox800034);
            // The app bar belongs to the hosting activity, not to this fragment's view, so the
            // zero elevation changes the shared bar.
            appBarLayout = this.Activity.FindViewById<AppBarLayout>(Resource.Id.appbarLayout);
            appBarLayout.Elevation = 0;
            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(this.Context, LinearLayoutManager.Vertical, false);
            
            routeList.SetLayoutManager(layoutManager);
            // The as-cast yields null if TmpWidgetData is not a WidgetRouteData, and reading
            // Routes then throws, so the view model must hold route data before this view is
            // created.
            adapter = new RouteAdapter(Activity, (Vm.TmpWidgetData as WidgetRouteData).Routes);
            routeList.SetAdapter(adapter);
            // The command cannot be unhooked, so it is set once for each view rather than on each
            // resume.
            search_btn.SetCommand("Click", Vm.ApiCallCommand);

            return view;
        }
                
        public override void OnResume()
        {
            // Bindings are attached before the refresh so the fields reflect the view model's
            // search strings as the list is redrawn.
            attachBinding();
            refreshResults();
            // Removed again in OnPause, so list refreshes from the view model only happen while
            // this screen is resumed.
            Vm.ConnectionsUpdated += Vm_ConnectionsUpdated;

            // A new listener is made on each resume; OnPause removed the handler from the previous
            // one, and this call replaces the listener on the layout.
            departureClickListener = new MyItemOnClickListener();
            departure_layout.SetEndIconOnClickListener(departureClickListener);
            departureClickListener.OnClickEvent += DepartureIconClickListener_OnClickEvent;

            arrivalClickListener = new MyItemOnClickListener();
            arrival_layout.SetEndIconOnClickListener(arrivalClickListener);
            arrivalClickListener.OnClickEvent += ArrivalIconClickListener_OnClickEvent;

            //set Toolbar title
            if (Activity != null)
            {
                ((Activity as AppCompatActivity).SupportActionBar).Title = String.IsNullOrEmpty(Vm.TmpWidgetData.Name) ? Resources.GetString(Resource.String.toolbarStops) : Vm.TmpWidgetData.Name;
            }

            //help section
            if (!DataStoreHelper.LoadValueBool("AddStopWizardPassed", false))
            {
                // Reached only while the stored AddStopWizardPassed flag is false.
                helpLayout.Visibility = ViewStates.Visible;
                // Built without a looper argument, so it posts to the thread running OnResume, the
                // UI thread.
                Handler handler = new Handler();
                Action myAction = () =>
                {
                    // Worked run: after 500 ms step 0 shows hint 1 with red text and becomes 1;
                    // the first tap shows hint 2 with a red end icon and becomes 2; the second tap
                    // hides the overlay, saves the flag and becomes 3. Later taps only increment.
                    if (helpStep == 0)
                    {
                        help_txtBox.SetTextColor(Color.Red);
                        helpText.Text = Resources.GetString(Resource.String.help_addSTop_1);
                    }
                    if (helpStep == 1)
                    {
                        help_txtBox.SetTextColor(Color.DarkGray);
                        helpInput_layout.EndIconDrawable.SetTint(Color.Red);
                        helpText.Text = Resources.GetString(Resource.String.help_addSTop_2);
                    }
                    if (helpStep == 2)
                    {
                        helpLayout.Visibility = ViewStates.Gone;
                        DataStoreHelper.SaveValue("AddStopWizardPassed", true);
                    }
                    helpStep += 1;
                };
                // Posted only at step 0, so a later resume of the same instance does not replay
                // the first hint once the user has moved on.
                if (helpStep == 0)
                    handler.PostDelayed(myAction, 500);

                // Kept in a field and removed in OnPause, so each resume adds the one handler.
                help_btn.Click += helpClick = delegate (object sender, EventArgs e)
                {
                    myAction();
                };
            }
            base.OnResume();
        }
        
        private void DepartureIconClickListener_OnClickEvent(object sender, EventArgs e)
        {
            // The bundle always carries the type; lat and lon are added only when a departure
            // location is already stored, so a first visit sends the type alone.
            Bundle args = new Bundle();
            args.PutString("type", "departure");

            MapFragment fragment = new MapFragment();
            if (Vm.TmpWidgetData.StopDepartureLocation != null)
            {
                args.PutDouble("lat", Vm.TmpWidgetData.StopDepartureLocation.Location.Latitude);
                args.PutDouble("lon", Vm.TmpWidgetData.StopDepartureLocation.Location.Longitude);
            }
            if (args != null)
            {
                fragment.Arguments = args;
            }

            // Replace swaps this fragment out of the container, which runs its OnPause and so
            // saves the configuration; the back stack entry lets Back return here.
            AndroidX.Fragment.App.FragmentTransaction transaction = Activity.SupportFragmentManager.BeginTransaction();
            transaction.SetCustomAnimations(Resource.Animation.fragment_enter, Resource.Animation.fragment_exit, Resource.Animation.fragment_pop_enter, Resource.Animation.fragment_pop_exit);
            transaction.Replace(Resource.Id.fragment_container, fragment);
            transaction.AddToBackStack(null);
            transaction.Commit();
        }

        private void ArrivalIconClickListener_OnClickEvent(object sender, EventArgs e)
        {
            // Same flow as the departure icon, with type "arrival" and the stored arrival
            // location.
            Bundle args = new Bundle();
            args.PutString("type", "arrival");
            MapFragment fragment = new MapFragment();
            if (Vm.TmpWidgetData.StopArrivalLocation != null)
            {
                args.PutDouble("lat", Vm.TmpWidgetData.StopArrivalLocation.Location.Latitude);
                args.PutDouble("lon", Vm.TmpWidgetData.StopArrivalLocation.Location.Longitude);
            }
            if (args != null)
            {
                fragment.Arguments = args;
            }

            AndroidX.Fragment.App.FragmentTransaction transaction = Activity.SupportFragmentManager.BeginTransaction();
            transaction.SetCustomAnimations(Resource.Animation.fragment_enter, Resource.Animation.fragment_exit, Resource.Animation.fragment_pop_enter, Resource.Animation.fragment_pop_exit);
            transaction.Replace(Resource.Id.fragment_container, fragment);
            transaction.AddToBackStack(null);
            transaction.Commit();
        }

        private void Vm_ConnectionsUpdated(object sender, EventArgs e)
        {
            refreshResults();
        }

        /// <summary>
        /// Undoes every subscription made in OnResume; without this, a later resume would stack a
        /// second set of handlers.
        /// </summary>
        public override void OnPause()
        {
            detachBinding();
            // Saves the widget data, including the search strings the two-way bindings have
            // written into it.
            Vm.SaveWidgetConfigCommand.Execute(null);
            Vm.ConnectionsUpdated -= Vm_ConnectionsUpdated;
            departureClickListener.OnClickEvent -= DepartureIconClickListener_OnClickEvent;
            arrivalClickListener.OnClickEvent -= ArrivalIconClickListener_OnClickEvent;
            // If the help section was skipped on this resume, this removes null or an already
            // removed delegate, which changes nothing.
            help_btn.Click -= helpClick;

            SoftKeyboardHelper.HideSoftKeyboard(Activity);
            base.OnPause();
        }
        
        /// <summary>
        /// The two-way bindings keep both search strings in the view model. The button's command
        /// (set in OnCreateView) starts the search, and its Click handler only hides the keyboard.
        /// </summary>
        private void attachBinding()
        {
            departure_txtBox.TextChanged += TxtBox_TextChanged;
            arrival_txtBox.TextChanged += TxtBox_TextChanged;
            search_btn.Click += Search_btn_Click;

            bindings.Add(this.SetBinding(() => Vm.TmpWidgetData.SearchStringDeparture, () => departure_txtBox.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => Vm.TmpWidgetData.SearchStringArrival, () => arrival_txtBox.Text, BindingMode.TwoWay));
        }

        private void Search_btn_Click(object sender, EventArgs e)
        {
            SoftKeyboardHelper.HideSoftKeyboard(Activity);
        }

        /// <summary>
        /// The enabled state changes only when either field's text changes.
        /// </summary>
        private void TxtBox_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // A route needs both stops, so search is enabled only while both fields hold text.
            search_btn.Enabled = !String.IsNullOrEmpty(departure_txtBox.Text) && !String.IsNullOrEmpty(arrival_txtBox.Text);
        }

        private void detachBinding()
        {
            bindings.ForEach(x => x.Detach());
            departure_txtBox.TextChanged -= TxtBox_TextChanged;
            arrival_txtBox.TextChanged -= TxtBox_TextChanged;
            search_btn.Click -= Search_btn_Click;
        }

        private void refreshResults()
        {
            // Redraws every row, since no item positions are passed.
            adapter.NotifyDataSetChanged();
        }
    }
}
