/*
 * Shows the widgets in WidgetCollection as a list and routes the user's actions on them.
 * OnCreateView sets up the RecyclerView with ItemAdapter and an ItemTouchHelper driven by
 * SwipeController. OnResume subscribes to view-model, adapter and swipe events, and OnPause
 * removes the same handlers. A long press opens a popup for edit, update or delete, a left swipe
 * updates, a right swipe asks to delete, and the show-departures action opens the detail screen.
 * Each action branches on whether the item is WidgetDeparturesData or WidgetRouteData, and
 * navigation first puts the item into TmpWidgetData because the next screen reads it from there.
 */
using System;
using AndroidX.Fragment.App;
using Plugin.CurrentActivity;
using myDepartures.ViewModel;
using Android.Views;
using Android.OS;
using Newtonsoft.Json.Linq;
using Android.Graphics;
using myDepartures.Model;
using System.Net.Http;
using Android.Text;
using System.Linq;
using Google.Android.Material.Button;
using Android.Content;
using Google.Android.Material.TextField;
using GalaSoft.MvvmLight.Helpers;
using AndroidX.RecyclerView.Widget;
using myDepartures.Adapters;
using myDepartures.Model_HereAPI2;
using myDepartures.BindingExtensions;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Microsoft.AppCenter.Crashes;
using Google.Android.Material.Dialog;

namespace myDepartures.Fragments
{
    [Android.Runtime.Register("com.example.mydepartures.MainPage")]
    public class MainPage : Fragment
    {
        private ItemAdapter adapter;
        private RecyclerView widgetsList;
        /// <summary>
        /// Holds the most recent popup so a swipe drag can dismiss it.
        /// </summary>
        private PopupMenu contextMenu;
        private SwipeController swipeController;

        public MainViewModel Vm => App.Locator.MainVM;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.main_page, null);

            widgetsList = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            RecyclerView.LayoutManager mLayoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            widgetsList.SetLayoutManager(mLayoutManager);
            // The adapter works on WidgetCollection itself, so a removal here is a RemoveAt on
            // that collection followed by NotifyDataSetChanged.
            adapter = new ItemAdapter(Activity, Vm.WidgetCollection, widgetsList);
            widgetsList.SetAdapter(adapter);
            // The swipe controller receives the adapter, and the touch helper attached to the list
            // turns its callbacks into swipes.
            swipeController = new SwipeController(adapter);
            ItemTouchHelper itemTouchHelper = new ItemTouchHelper(swipeController);
            itemTouchHelper.AttachToRecyclerView(widgetsList);

            // The title is set back to the app name each time this page's view is created, which
            // includes a return from a replacing fragment on the back stack.
            if (Activity != null)
            {
                (Activity as AppCompatActivity).SupportActionBar.Title = Resources.GetString(Resource.String.app_name);
            }

            return view;
        }

        /// <summary>
        /// Each subscription here is paired with an unsubscription in OnPause, so handlers are not
        /// added twice across resumes.
        /// </summary>
        public override void OnResume()
        {
            Vm.ConfigurationLoaded += Vm_ConfigurationLoaded;
            Vm.ConnectionsUpdated += Vm_ConnectionsUpdated;
            adapter.ItemLongClick += Adapter_ItemLongClick;
            adapter.ShowNextDeparturesClick += Adapter_ShowNextDeparturesClick;
            swipeController.DragTreshold += SwipeController_DragTreshold;
            swipeController.SwipeActionEvent += SwipeController_SwipeActionEvent;

            base.OnResume();
        }

        /// <summary>
        /// Once a row is dragged past the threshold, any open popup is closed so it does not stay
        /// over a moving row.
        /// </summary>
        private void SwipeController_DragTreshold(object sender, EventArgs e)
        {
            contextMenu?.Dismiss();
        }

        /// <summary>
        /// The argument e is the adapter position of the pressed row. When no view holder is laid
        /// out for it, nothing is shown.
        /// </summary>
        private void Adapter_ItemLongClick(object sender, int e)
        {
            try
            {
                RecyclerView.ViewHolder vh = widgetsList.FindViewHolderForAdapterPosition(e);

                if (vh == null)
                {
                    return;
                }

                // A new popup is anchored to the pressed row each time; the field is overwritten,
                // so only the latest popup can be dismissed by a drag.
                contextMenu = new PopupMenu(Activity, vh.ItemView);

                contextMenu.MenuInflater.Inflate(Resource.Menu.list_context_menu, contextMenu.Menu);

                contextMenu.Show();

                // The handler captures e, so every action works on the position of the long press
                // and not on any later one.
                contextMenu.MenuItemClick += (s1, arg1) => {

                    if (arg1.Item.ItemId == Resource.Id.actionEdit)
                    {
                        // Edit selects the widget and opens AddDepartures or AddRoutes, each
                        // pushed on the back stack under its own name.
                        Vm.TmpWidgetData = Vm.WidgetCollection[e];

                        if (Vm.TmpWidgetData is WidgetDeparturesData)
                        {
                            FragmentTransaction transaction = Activity.SupportFragmentManager.BeginTransaction();

                            transaction.SetCustomAnimations(Resource.Animation.enter_right_to_left,
                               Resource.Animation.exit_right_to_left,
                               Resource.Animation.enter_left_to_right,
                               Resource.Animation.exit_left_to_right);

                            transaction.Replace(Resource.Id.fragment_container, new AddDepartures(), "AddDepartures");
                            transaction.AddToBackStack("AddDepartures");

                            transaction.Commit();
                        }

                        if (Vm.TmpWidgetData is WidgetRouteData)
                        {
                            FragmentTransaction transaction = Activity.SupportFragmentManager.BeginTransaction();

                            transaction.SetCustomAnimations(Resource.Animation.enter_right_to_left,
                               Resource.Animation.exit_right_to_left,
                               Resource.Animation.enter_left_to_right,
                               Resource.Animation.exit_left_to_right);

                            transaction.Replace(Resource.Id.fragment_container, new AddRoutes());
                            transaction.AddToBackStack("AddRoutes");

                            transaction.Commit();
                        }
                    }

                    if (arg1.Item.ItemId == Resource.Id.actionUpdate)
                    {
                        // Update runs the command for the item's type, passing its index in
                        // WidgetCollection.
                        if (Vm.WidgetCollection[e] is WidgetDeparturesData)
                        {
                            Vm.GetNextDepartureCommand.Execute(e);
                        }

                        if (Vm.WidgetCollection[e] is WidgetRouteData)
                        {
                            Vm.UpdateRouteCommand.Execute(e);
                        }
                    }

                    if (arg1.Item.ItemId == Resource.Id.actionDelete)
                    {
                        // One handler serves both dialog buttons, so only OK (the positive button)
                        // deletes and Cancel does nothing.
                        EventHandler<Android.Content.DialogClickEventArgs> handler = null;

                        handler = (_sender, _e) =>
                        {
                            if (_e?.Which == (int)DialogButtonType.Positive)
                            {
                                // RemoveAt uses the position captured at the long press.
                                Vm.WidgetCollection.RemoveAt(e);
                                adapter.NotifyDataSetChanged();
                            }
                        };

                        var builder = new MaterialAlertDialogBuilder(Context, Resource.Style.MaterialAlertDialog);

                        var alert = builder.SetTitle(Resource.String.removewidgettitle)
                                    .SetMessage(Resource.String.removewidget)
                                    .SetPositiveButton(Resource.String.ok, handler)
                                    .SetNegativeButton(Resource.String.cancel, handler)
                                    .SetIcon(Android.Resource.Drawable.StatSysWarning)
                                    .Create();

                        // Touching outside cannot close the dialog, so OK or Cancel must be
                        // pressed.
                        alert.SetCanceledOnTouchOutside(false);
                        alert.Show();
                    }
                };
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Removes every handler that OnResume added.
        /// </summary>
        public override void OnPause()
        {
            Vm.ConfigurationLoaded -= Vm_ConfigurationLoaded;
            Vm.ConnectionsUpdated -= Vm_ConnectionsUpdated;
            adapter.ItemLongClick -= Adapter_ItemLongClick;
            adapter.ShowNextDeparturesClick -= Adapter_ShowNextDeparturesClick;
            swipeController.DragTreshold -= SwipeController_DragTreshold;
            swipeController.SwipeActionEvent -= SwipeController_SwipeActionEvent;

            base.OnPause();
        }

        /// <summary>
        /// Ignores positions outside 0..Count-1, such as -1, which RecyclerView uses for no
        /// position.
        /// </summary>
        private void Adapter_ShowNextDeparturesClick(object sender, int position)
        {
            if (position > -1 && position < Vm.WidgetCollection.Count)
            {
                Vm.TmpWidgetData = Vm.WidgetCollection[position];

                // Opens DeparturesDetail or RoutesDetail for the selected item, with Back
                // returning to this list.
                if (Vm.TmpWidgetData is WidgetDeparturesData)
                {
                    FragmentTransaction transaction = Activity.SupportFragmentManager.BeginTransaction();

                    transaction.SetCustomAnimations(Resource.Animation.enter_right_to_left,
                        Resource.Animation.exit_right_to_left,
                        Resource.Animation.enter_left_to_right,
                        Resource.Animation.exit_left_to_right);

                    transaction.Replace(Resource.Id.fragment_container, new DeparturesDetail());
                    transaction.AddToBackStack(null);

                    transaction.Commit();
                }

                if (Vm.TmpWidgetData is WidgetRouteData)
                {
                    FragmentTransaction transaction = Activity.SupportFragmentManager.BeginTransaction();

                    transaction.SetCustomAnimations(Resource.Animation.enter_right_to_left,
                        Resource.Animation.exit_right_to_left,
                        Resource.Animation.enter_left_to_right,
                        Resource.Animation.exit_left_to_right);

                    transaction.Replace(Resource.Id.fragment_container, new RoutesDetail());
                    transaction.AddToBackStack(null);

                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Both view-model events redraw the whole list, as items may have been loaded or updated.
        /// </summary>
        private void Vm_ConfigurationLoaded(object sender, EventArgs e)
        {
            adapter.NotifyDataSetChanged();
        }

        private void Vm_ConnectionsUpdated(object sender, EventArgs e)
        {
            adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Out-of-range positions are ignored: with 3 widgets only 0, 1 and 2 pass.
        /// </summary>
        private void SwipeController_SwipeActionEvent(int position, SwipeAction action)
        {
            if (position < 0 || position > Vm.WidgetCollection.Count - 1)
            {
                return;
            }

            // A left swipe updates the widget; an exception from either command is reported to App
            // Center and not rethrown.
            if (action == SwipeAction.LEFT)
            {
                try
                {
                    if (Vm.WidgetCollection[position] is WidgetDeparturesData)
                    {
                        Vm.GetNextDepartureCommand.Execute(position);
                    }

                    if (Vm.WidgetCollection[position] is WidgetRouteData)
                    {
                        Vm.UpdateRouteCommand.Execute(position);
                    }
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            }

            if (action == SwipeAction.RIGHT)
            {
                // The delete confirmation is built the same way as the one in the long-press menu.
                EventHandler<Android.Content.DialogClickEventArgs> handler = null;

                handler = (_sender, _e) =>
                {
                    // Only the positive (OK) button deletes. Position is the index at swipe time,
                    // so it assumes the collection was not reordered while the dialog was open.
                    if (_e?.Which == (int)DialogButtonType.Positive)
                    {
                        Vm.WidgetCollection.RemoveAt(position);
                        adapter.NotifyDataSetChanged();
                    }
                };

                var builder = new MaterialAlertDialogBuilder(Context, Resource.Style.MaterialAlertDialog);

                var alert = builder.SetTitle(Resource.String.removewidgettitle)
                            .SetMessage(Resource.String.removewidget)
                            .SetPositiveButton(Resource.String.ok, handler)
                            .SetNegativeButton(Resource.String.cancel, handler)
                            .SetIcon(Android.Resource.Drawable.StatSysWarning)
                            .Create();

                alert.SetCanceledOnTouchOutside(false);
                alert.Show();
            }
        }
    }
}
