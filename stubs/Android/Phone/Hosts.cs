// The stand-in phone's side of the Android stand-in's Host... hooks (not Android itself): each
// hook hands over to the running phone or does what Android does there (layout passes of lists,
// drawables, assets), and the bookkeeping the phone keeps on the stand-in's objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Phone;
using Android.Views;
using Device = Android.Phone.Phone;

namespace Android.Content
{
    public abstract partial class Context
    {
        partial void HostStartActivity(Intent intent)
        {
            Device.Current.StartActivity(intent);
        }

        partial void HostSendBroadcast(Intent intent)
        {
            Device.Current.SendBroadcast(intent);
        }
    }
}

namespace Android.App
{
    public partial class Activity
    {
        // 0 destroyed, 1 created, 2 started, 3 resumed.
        internal int PhoneState { get; set; }

        internal Android.Views.Menu OptionsMenu { get; set; }

        partial void HostFinish()
        {
            Device.Current.Finish(this);
        }

        partial void HostRequestPermissions(string[] permissions, int requestCode)
        {
            Device.Current.RequestPermissions(this, null, permissions, requestCode);
        }
    }

    public partial class Dialog
    {
        // The dialog's view: a DialogFragment's view, set by the phone.
        internal Android.Views.View ContentView { get; set; }

        partial void HostShow()
        {
            var phone = Device.Current;
            if (!phone.Dialogs.Contains(this))
            {
                phone.Dialogs.Add(this);
            }
        }

        partial void HostDismiss()
        {
            Device.Current?.Dialogs.Remove(this);
        }
    }
}

namespace AndroidX.Fragment.App
{
    public partial class Fragment
    {
        partial void HostRequestPermissions(string[] permissions, int requestCode)
        {
            Device.Current.RequestPermissions(Activity, this, permissions, requestCode);
        }

        // The phone's bookkeeping: lifecycle state, the highest state allowed (pager pages),
        // the container a layout or pager gave it, and whether it is on its way out.
        internal int PhoneState { get; set; }

        internal int PhoneMaxState { get; set; } = Device.FragmentResumed;

        internal Android.Views.ViewGroup ContainerView { get; set; }

        internal bool PhoneRemoving { get; set; }

        internal FragmentManager ChildManagerOrNull => childFragmentManager;
    }

    public partial class DialogFragment
    {
        partial void HostShow(FragmentManager manager, string tag)
        {
            var transaction = manager.BeginTransaction();
            transaction.Ops.Add(new FragmentTransaction.Op(FragmentTransaction.OpKind.Add, 0, this, tag));
            transaction.Commit();
        }

        partial void HostDismiss()
        {
            if (PhoneRemoving || FragmentManager == null || !FragmentManager.Fragments.Contains(this))
            {
                return;
            }
            PhoneRemoving = true;
            var transaction = FragmentManager.BeginTransaction();
            transaction.Ops.Add(new FragmentTransaction.Op(FragmentTransaction.OpKind.Remove, 0, this, Tag));
            transaction.Commit();
        }
    }

    public partial class FragmentManager
    {
        partial void HostCommit(FragmentTransaction transaction)
        {
            Device.Current.Commit(transaction);
        }

        partial void HostPopBackStack()
        {
            Device.Current.PopBackStack(this);
        }
    }

    public partial class FragmentTransaction
    {
        // Fragments a Replace took out, put back when the entry is popped.
        internal System.Collections.Generic.List<Fragment> Removed { get; } = new System.Collections.Generic.List<Fragment>();
    }
}

namespace Android.Widget
{
    public partial class Toast
    {
        partial void HostShow()
        {
            Device.Current?.Show("toast", Text);
        }
    }

    public partial class GridView
    {
        bool layoutPosted;

        partial void HostAdapterChanged()
        {
            var ui = Device.Current?.Ui;
            if (ui != null && !layoutPosted)
            {
                layoutPosted = true;
                ui.Post(LayOut);
            }
        }

        void LayOut()
        {
            layoutPosted = false;
            var items = new List<View>();
            for (var i = 0; Adapter != null && i < Adapter.Count; i++)
            {
                // Each pass asks GetView for every adapter position, with a null convertView.
                // Android's GridView asks only for the positions on screen and hands back recycled
                // views.
                items.Add(Adapter.GetView(i, null, this));
            }
            SetChildren(items);
            Measure(MeasureSpec.MakeMeasureSpec(Context.Resources.DisplayMetrics.WidthPixels, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
        }
    }
}

namespace Google.Android.Material.Snackbar
{
    public partial class Snackbar
    {
        partial void HostShow()
        {
            Device.Current?.Show("snackbar", Text);
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public partial class PopupMenu
    {
        partial void HostShow()
        {
            Device.Current.OpenPopup = this;
        }
    }
}

namespace ConsentLibrary
{
    public partial class ConsentForm
    {
        // A form open when the process ends goes with it.
        internal static void CloseForProcessEnd()
        {
            Current = null;
        }
    }
}

namespace Android.Gms.Maps
{
    public partial class SupportMapFragment
    {
        // The map's view, as the real fragment gives a MapView.
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState) =>
            new MapSurface(Context, Map);

        internal sealed class MapSurface : Android.Widget.FrameLayout
        {
            public MapSurface(Android.Content.Context context, GoogleMap map)
                : base(context)
            {
                Map = map;
            }

            public GoogleMap Map { get; }
        }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public partial class DrawerLayout
    {
        internal AndroidX.AppCompat.App.ActionBarDrawerToggle Toggle => listeners.OfType<AndroidX.AppCompat.App.ActionBarDrawerToggle>().FirstOrDefault();
    }
}

namespace Android.Views
{
    public partial class View
    {
        // Kept from the layout: the drawer side of a DrawerLayout child, the accessibility label.
        internal string LayoutGravity { get; set; }

        public string ContentDescription { get; set; }
    }

    public partial class LayoutInflater
    {
        partial void HostInflate(int resource, ViewGroup root, ref View view)
        {
            view = Inflater.Inflate(Device.Current, Context, resource);
        }
    }

    public partial class MenuInflater
    {
        partial void HostInflate(int menuRes, IMenu menu)
        {
            Inflater.InflateMenu(Device.Current, menuRes, menu);
        }
    }

    public abstract partial class ViewGroup
    {
        // Puts views in as a list's items (no add/remove events, as a RecyclerView attaches rows).
        internal void SetChildren(IEnumerable<View> views)
        {
            var list = views.ToList();
            foreach (var child in children)
            {
                child.Parent = null;
            }
            children.Clear();
            foreach (var view in list)
            {
                (view.Parent as ViewGroup)?.children.Remove(view);
                view.Parent = this;
                children.Add(view);
            }
        }
    }
}

namespace Android.Content.Res
{
    public partial class Resources
    {
        partial void HostGetDrawable(int id, ref Drawable drawable)
        {
            var package = Device.Current.Package;
            var type = package.TypeOf(id);
            // The drawable carries only its resource id, and its type for an animated-vector file,
            // with nothing decoded as Android would. Any id in the 0x01 package gives a plain
            // Drawable.
            if (type == "drawable" || type == "mipmap")
            {
                drawable = package.Xml(id)?.Root.Name.LocalName == "animated-vector" ? new AnimatedVectorDrawable() : new Drawable();
            }
            else if ((id >> 24) == 0x01)
            {
                drawable = new Drawable();
            }
            else
            {
                throw new NotFoundException("Drawable resource ID #0x" + id.ToString("x"));
            }
            drawable.ResourceId = id;
        }
    }

    public partial class AssetManager
    {
        partial void HostOpen(string fileName, ref Stream stream)
        {
            stream = Device.Current.Package.Open("Assets/" + fileName);
        }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView
    {
        internal const int RowHeight = 200;

        Observer observer;
        bool layoutPosted;
        bool allChanged;
        readonly HashSet<int> changed = new HashSet<int>();

        // The preference screen this list shows, when it is a PreferenceFragmentCompat's.
        internal AndroidX.Preference.PreferenceFragmentCompat PreferenceOwner { get; set; }

        partial void HostAdapterChanged(Adapter oldAdapter)
        {
            if (observer != null)
            {
                oldAdapter?.UnregisterAdapterDataObserver(observer);
            }
            observer ??= new Observer(this);
            Holders.Clear();
            SetChildren(Array.Empty<View>());
            GetAdapter()?.RegisterAdapterDataObserver(observer);
            allChanged = true;
            RequestLayoutPass();
        }

        // Layout happens on the next frame, as a requestLayout does.
        void RequestLayoutPass()
        {
            var ui = Device.Current?.Ui;
            if (ui != null && !layoutPosted)
            {
                layoutPosted = true;
                ui.Post(LayoutPass);
            }
        }

        // Rows for every position: holders kept where the view type still fits, new ones made,
        // bound when new or changed, with AdapterPosition and ItemViewType right at bind time.
        void LayoutPass()
        {
            layoutPosted = false;
            var adapter = GetAdapter();
            var rows = new List<ViewHolder>();
            var width = Context.Resources.DisplayMetrics.WidthPixels;
            for (var i = 0; adapter != null && i < adapter.ItemCount; i++)
            {
                var type = adapter.GetItemViewType(i);
                var holder = i < Holders.Count && Holders[i].ItemViewType == type ? Holders[i] : null;
                var bind = holder == null || allChanged || changed.Contains(i);
                if (holder == null)
                {
                    holder = adapter.OnCreateViewHolder(this, type)
                        ?? throw new NullReferenceException("Attempt to read from field 'itemView' on a null ViewHolder returned by " + adapter.GetType().Name + ".OnCreateViewHolder");
                }
                holder.AdapterPosition = i;
                holder.ItemViewType = type;
                // Every position gets a holder and a fixed row at full screen width, so row 3
                // spans 600 to 800. Android's RecyclerView measures each item and makes and binds
                // only the rows near the screen.
                holder.ItemView.Layout(0, i * RowHeight, width, (i + 1) * RowHeight);
                rows.Add(holder);
                if (bind)
                {
                    adapter.OnBindViewHolder(holder, i);
                }
            }
            Holders.Clear();
            Holders.AddRange(rows);
            SetChildren(rows.Select(x => x.ItemView));
            allChanged = false;
            changed.Clear();
        }

        sealed class Observer : AdapterDataObserver
        {
            readonly RecyclerView list;

            public Observer(RecyclerView list)
            {
                this.list = list;
            }

            public override void OnChanged()
            {
                list.allChanged = true;
                list.RequestLayoutPass();
            }

            public override void OnItemRangeChanged(int positionStart, int itemCount)
            {
                for (var i = positionStart; i < positionStart + itemCount; i++)
                {
                    list.changed.Add(i);
                }
                list.RequestLayoutPass();
            }

            // The holder moves with its item at once, so AdapterPosition is right straight away.
            public override void OnItemRangeMoved(int fromPosition, int toPosition, int itemCount)
            {
                // itemCount is ignored and only the one holder moves. Android's RecyclerView
                // throws for any count other than 1.
                var holders = list.Holders;
                if (fromPosition < holders.Count && toPosition < holders.Count)
                {
                    var holder = holders[fromPosition];
                    holders.RemoveAt(fromPosition);
                    holders.Insert(toPosition, holder);
                    for (var i = 0; i < holders.Count; i++)
                    {
                        holders[i].AdapterPosition = i;
                    }
                }
                list.RequestLayoutPass();
            }
        }
    }
}

namespace AndroidX.ViewPager2.Widget
{
    public partial class ViewPager2
    {
        internal Dictionary<int, AndroidX.Fragment.App.Fragment> Pages { get; } = new Dictionary<int, AndroidX.Fragment.App.Fragment>();

        internal View CurrentPage => Pages.TryGetValue(CurrentItem, out var page) ? page.ContainerView : null;

        partial void HostAdapterChanged()
        {
            Pages.Clear();
            SetChildren(Array.Empty<View>());
            var phone = Device.Current;
            phone?.Ui?.Post(() => phone.PlacePages(this));
        }

        partial void HostPageChanged()
        {
            Device.Current?.PlacePages(this);
        }
    }
}
