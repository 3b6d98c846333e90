// Stand-in for AndroidX.ViewPager2 (Adapter, Widget) and AndroidX.ViewPager.Widget (Xamarin.AndroidX.ViewPager2, Xamarin.AndroidX.ViewPager), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using FragmentActivityX = AndroidX.Fragment.App.FragmentActivity;
using FragmentX = AndroidX.Fragment.App.Fragment;
using RecyclerViewX = AndroidX.RecyclerView.Widget.RecyclerView;

namespace AndroidX.ViewPager2.Adapter
{
    // Pages are fragments: the phone puts CreateFragment(position) into the page's frame.
    public abstract partial class FragmentStateAdapter : RecyclerViewX.Adapter
    {
        protected FragmentStateAdapter(FragmentActivityX fragmentActivity)
        {
            FragmentActivity = fragmentActivity;
        }

        internal FragmentActivityX FragmentActivity { get; }

        public abstract FragmentX CreateFragment(int position);

        public sealed override RecyclerViewX.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) =>
            new FragmentViewHolder(new FrameLayout(parent.Context));

        public sealed override void OnBindViewHolder(RecyclerViewX.ViewHolder holder, int position)
        {
        }
    }

    public sealed partial class FragmentViewHolder : RecyclerViewX.ViewHolder
    {
        public FragmentViewHolder(FrameLayout container)
            : base(container)
        {
        }

        public FrameLayout Container => (FrameLayout)ItemView;
    }
}

namespace AndroidX.ViewPager2.Widget
{
    public partial class ViewPager2 : ViewGroup
    {
        readonly List<OnPageChangeCallback> callbacks = new List<OnPageChangeCallback>();
        RecyclerViewX.Adapter adapter;
        int currentItem;

        public ViewPager2(Context context)
            : base(context)
        {
        }

        public RecyclerViewX.Adapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                currentItem = 0;
                HostAdapterChanged();
            }
        }

        public int CurrentItem
        {
            get => currentItem;
            set => SetCurrentItem(value, true);
        }

        /// <summary>
        /// Any value is kept; ViewPager2 on Android throws IllegalArgumentException for a limit
        /// below 1 other than -1.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = -1;

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            var count = adapter?.ItemCount ?? 0;
            if (count == 0)
            {
                return;
            }
            item = Math.Max(0, Math.Min(count - 1, item));
            if (item == currentItem)
            {
                return;
            }
            currentItem = item;
            HostPageChanged();
            foreach (var callback in callbacks.ToArray())
            {
                callback.OnPageSelected(item);
            }
        }

        public void RegisterOnPageChangeCallback(OnPageChangeCallback callback)
        {
            callbacks.Add(callback);
        }

        partial void HostAdapterChanged();

        // The phone resumes the new page and pauses the old one before the callbacks run.
        partial void HostPageChanged();

        public abstract partial class OnPageChangeCallback : Java.Lang.Object
        {
            public virtual void OnPageSelected(int position)
            {
            }
        }
    }
}

// Imported by the app only; nothing in it is used.
namespace AndroidX.ViewPager.Widget
{
    internal static partial class NamespaceMarker
    {
    }
}
