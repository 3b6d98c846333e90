// Stand-in for AndroidX.RecyclerView.Widget (Xamarin.AndroidX.RecyclerView), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    // Keeps the adapter and the view holders the phone made for the shown rows.
    public partial class RecyclerView : ViewGroup
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public const int NoPosition = -1;

        Adapter adapter;
        LayoutManager layoutManager;

        public RecyclerView(Context context)
            : base(context)
        {
        }

        internal List<ViewHolder> Holders { get; } = new List<ViewHolder>();

        internal ItemTouchHelper ItemTouchHelper { get; set; }

        public bool IsLayoutSuppressed { get; private set; }

        public Adapter GetAdapter() => adapter;

        public LayoutManager GetLayoutManager() => layoutManager;

        public virtual void SetAdapter(Adapter adapter)
        {
            var old = this.adapter;
            this.adapter = adapter;
            HostAdapterChanged(old);
        }

        public virtual void SwapAdapter(Adapter adapter, bool removeAndRecycleExistingViews)
        {
            // removeAndRecycleExistingViews is ignored, so this acts as SetAdapter;
            // RecyclerView.SwapAdapter on Android keeps the existing views when it is false.
            SetAdapter(adapter);
        }

        public virtual void SetLayoutManager(LayoutManager layout)
        {
            layoutManager = layout;
        }

        public void SuppressLayout(bool suppress)
        {
            IsLayoutSuppressed = suppress;
        }

        public ViewHolder FindViewHolderForAdapterPosition(int position) => Holders.Find(x => x.AdapterPosition == position);

        partial void HostAdapterChanged(Adapter oldAdapter);

        public abstract partial class Adapter : Java.Lang.Object
        {
            readonly List<AdapterDataObserver> observers = new List<AdapterDataObserver>();

            public abstract int ItemCount { get; }

            public virtual int GetItemViewType(int position) => 0;

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public void RegisterAdapterDataObserver(AdapterDataObserver observer)
            {
                // Null and already registered observers are added, so a duplicate gets every
                // notice twice; Android throws IllegalArgumentException and IllegalStateException
                // for these.
                observers.Add(observer);
            }

            public void UnregisterAdapterDataObserver(AdapterDataObserver observer)
            {
                // Removing an observer that is not registered does nothing here; Android throws
                // IllegalStateException.
                observers.Remove(observer);
            }

            public void NotifyDataSetChanged()
            {
                foreach (var observer in observers.ToArray())
                {
                    observer.OnChanged();
                }
            }

            public void NotifyItemChanged(int position)
            {
                foreach (var observer in observers.ToArray())
                {
                    observer.OnItemRangeChanged(position, 1);
                }
            }

            public void NotifyItemMoved(int fromPosition, int toPosition)
            {
                foreach (var observer in observers.ToArray())
                {
                    observer.OnItemRangeMoved(fromPosition, toPosition, 1);
                }
            }
        }

        public abstract partial class AdapterDataObserver : Java.Lang.Object
        {
            public virtual void OnChanged()
            {
            }

            public virtual void OnItemRangeChanged(int positionStart, int itemCount)
            {
            }

            public virtual void OnItemRangeMoved(int fromPosition, int toPosition, int itemCount)
            {
            }
        }

        public abstract partial class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                // Android throws IllegalArgumentException here, which Xamarin raises as
                // Java.Lang.IllegalArgumentException, not ArgumentNullException.
                ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView), "itemView may not be null");
            }

            public View ItemView { get; }

            public int AdapterPosition { get; internal set; } = NoPosition;

            public int ItemViewType { get; internal set; } = -1;
        }

        public abstract partial class LayoutManager : Java.Lang.Object
        {
        }
    }

    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            // Any orientation is kept; LinearLayoutManager on Android throws
            // IllegalArgumentException for values other than Horizontal and Vertical.
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public int Orientation { get; }

        public bool ReverseLayout { get; }
    }

    // The phone runs a swipe or drag through Callback in Android's order.
    public partial class ItemTouchHelper : Java.Lang.Object
    {
        public const int Up = 1;
        public const int Down = 2;
        public const int Left = 4;
        public const int Right = 8;
        public const int Start = 16;
        public const int End = 32;
        public const int ActionStateIdle = 0;
        public const int ActionStateSwipe = 1;
        public const int ActionStateDrag = 2;

        public ItemTouchHelper(Callback callback)
        {
            TouchCallback = callback;
        }

        internal Callback TouchCallback { get; }

        internal RecyclerView RecyclerView { get; private set; }

        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
            if (RecyclerView != null)
            {
                RecyclerView.ItemTouchHelper = null;
            }
            RecyclerView = recyclerView;
            if (recyclerView != null)
            {
                recyclerView.ItemTouchHelper = this;
            }
        }

        public abstract partial class Callback : Java.Lang.Object
        {
            const int DirectionFlagCount = 8;
            const int RelativeDirFlags = (Start | End) | ((Start | End) << DirectionFlagCount) | ((Start | End) << (2 * DirectionFlagCount));

            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);

            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);

            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);

            public virtual bool IsItemViewSwipeEnabled => true;

            public virtual bool IsLongPressDragEnabled => true;

            public static int MakeFlag(int actionState, int directions) => directions << (actionState * DirectionFlagCount);

            public static int MakeMovementFlags(int dragFlags, int swipeFlags) =>
                MakeFlag(ActionStateIdle, swipeFlags | dragFlags) | MakeFlag(ActionStateSwipe, swipeFlags) | MakeFlag(ActionStateDrag, dragFlags);

            // Start/End become Left/Right for a left-to-right layout (layoutDirection 0).
            public virtual int ConvertToAbsoluteDirection(int flags, int layoutDirection)
            {
                var masked = flags & RelativeDirFlags;
                if (masked == 0)
                {
                    return flags;
                }
                flags &= ~masked;
                if (layoutDirection == 0)
                {
                    return flags | (masked >> 2);
                }
                flags |= (masked >> 1) & ~RelativeDirFlags;
                flags |= ((masked << 1) & RelativeDirFlags) >> 2;
                return flags;
            }

            public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
            }

            public virtual void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
            {
            }

            public virtual void OnMoved(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, int fromPos, RecyclerView.ViewHolder target, int toPos, int x, int y)
            {
            }
        }
    }
}
