/*
 * Lets the user choose one of the saved entries to back a home-screen widget, acting as that
 * widget's configuration screen. The widget id and type come from the fragment arguments. Each
 * OnResume reloads the saved configuration into userData and copies it into tmpCollection, the
 * list shown by the adapter. Add stores the widget id on the selected saved entry, saves the whole
 * configuration, broadcasts a widget update to the receiver matching the entry's type, and
 * finishes with an Ok result carrying the id. Click handlers are attached in OnResume and removed
 * in OnPause.
 */
using Android;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.BottomNavigation;
using myDepartures.Adapters;
using myDepartures.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


using Microsoft.AppCenter.Crashes;

namespace myDepartures.Fragments
{
    [Register("com.example.mydepartures.MainPageConfigActivity")]
    public class MainPageConfigActivity : AndroidX.Fragment.App.Fragment
    {
        private ConfigActivityAdapter adapter;

        private int appWidgetId;
        private int type;

        private List<WidgetBaseData> tmpCollection;

        /// <summary>
        /// This collection is replaced by the loaded configuration on every resume. Add searches
        /// this collection, not tmpCollection, for the entry to update.
        /// </summary>
        private ObservableCollection<WidgetBaseData> userData = new ObservableCollection<WidgetBaseData>();

        private RecyclerView widgetsList;
        private Button close_btn;
        private Button add_btn;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.config_activity_layout, null);

            if (Arguments != null)
            {
                // A missing WidgetID key yields InvalidAppwidgetId. With no arguments at all, both
                // fields keep their int default of 0.
                appWidgetId = Arguments.GetInt("WidgetID", AppWidgetManager.InvalidAppwidgetId);
                type = Arguments.GetInt("type", 0);
            }

            widgetsList = view.FindViewById<RecyclerView>(Resource.Id.widgetsList);
            close_btn = view.FindViewById<Button>(Resource.Id.close_btn);
            add_btn = view.FindViewById<Button>(Resource.Id.add_btn);

            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(this.Context, LinearLayoutManager.Vertical, false);
            widgetsList.SetLayoutManager(layoutManager);
            tmpCollection = new List<WidgetBaseData>();
            // tmpCollection is the list passed to the adapter. OnResume refills this same list
            // instead of assigning a new one, then notifies the adapter.
            adapter = new ConfigActivityAdapter(this.Activity, tmpCollection, widgetsList);
            widgetsList.SetAdapter(adapter);

            return view;
        }

        public override void OnResume()
        {
            userData = DataStoreHelper.LoadConfig();

            tmpCollection.Clear();

            // A null load leaves the list empty.
            if (userData != null)
            {         
                userData.ToList().ForEach(x => tmpCollection.Add(x));
            }

            // Refreshed even when the reload is empty, so rows from an earlier load do not stay
            // on screen.
            adapter.NotifyDataSetChanged();

            adapter.ItemClick += Adapter_ItemClick;
            add_btn.Click += Add_btn_Click;
            close_btn.Click += Close_btn_Click;

            base.OnResume();
        }

        private void Close_btn_Click(object sender, EventArgs e)
        {
            // No result is set here, so the host receives the default canceled result.
            Activity.Finish();
        }

        private void Add_btn_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A SelectedPosition of -1 means no row is selected, and the click does nothing.
                if (adapter.SelectedPosition > -1)
                {
                    var selectedItem = tmpCollection[adapter.SelectedPosition];           

                    // The saved entry is matched by Id. If none matches, nothing is saved, but the
                    // broadcast, result and finish below still run.
                    var user = userData.FirstOrDefault(x => x.Id == selectedItem.Id);
                    if (user != null)
                    {
                        user.WidgetID = appWidgetId;
                        DataStoreHelper.SaveConfig(this.userData);
                    }
                    
                    // An entry that is neither a route entry nor a departures entry sends no
                    // update broadcast.
                    if (tmpCollection[adapter.SelectedPosition] is WidgetRouteData)
                    {
                        Intent intent = new Intent(AppWidgetManager.ActionAppwidgetUpdate, null, Android.App.Application.Context, typeof(AppWidgetRoutes));
                        intent.PutExtra(AppWidgetManager.ExtraAppwidgetIds, new int[] { appWidgetId });
                        Activity.SendBroadcast(intent);
                    }

                    if (tmpCollection[adapter.SelectedPosition] is WidgetDeparturesData)
                    {
                        Intent intent = new Intent(AppWidgetManager.ActionAppwidgetUpdate, null, Android.App.Application.Context, typeof(AppWidgetDepartures));
                        intent.PutExtra(AppWidgetManager.ExtraAppwidgetIds, new int[] { appWidgetId });
                        Activity.SendBroadcast(intent);
                    }

                    // A widget host keeps a newly placed widget only when the configuration
                    // activity returns Ok with the widget id in ExtraAppwidgetId.
                    Intent resultValue = new Intent();
                    resultValue.PutExtra(AppWidgetManager.ExtraAppwidgetId, appWidgetId);
                    Activity.SetResult(Result.Ok, resultValue);
                    Activity.Finish();
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a selected position past the end of tmpCollection, is
                // reported to App Center. The activity is not finished in that case.
                Crashes.TrackError(ex);
            }
        }


        public override void OnPause()
        {
            adapter.ItemClick -= Adapter_ItemClick;
            add_btn.Click -= Add_btn_Click;
            close_btn.Click -= Close_btn_Click;
            base.OnPause();
        }

        private void Adapter_ItemClick(object sender, int e)
        {
            
        }
    }
}
