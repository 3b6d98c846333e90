// Stand-in for Android.Views and Android.Views.InputMethods (Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public partial class ContextThemeWrapper : ContextWrapper
    {
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum OverScrollMode
    {
        Always = 0,
        IfContentScrolls = 1,
        Never = 2
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        CenterVertical = 16,
        Center = 17,
        Start = 8388611,
        End = 8388613
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 0x40000000,
        AtMost = unchecked((int)0x80000000)
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }

    public partial interface IViewParent : IJavaObject
    {
    }

    public partial class MotionEvent : Java.Lang.Object
    {
        MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            X = x;
            Y = y;
        }

        public MotionEventActions Action { get; }

        public float X { get; }

        public float Y { get; }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent(action, x, y);
    }

    // Keeps the state the app sets; the Perform/Dispatch methods are what the phone calls for a
    // tap, long tap, touch or focus move.
    public partial class View : Java.Lang.Object
    {
        public const int MeasuredSizeMask = 16777215;

        IOnClickListener clickListener;
        bool focused;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs)
            : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context)
        {
        }

        public Context Context { get; }

        public virtual int Id { get; set; } = -1;

        public IViewParent Parent { get; internal set; }

        public ViewStates Visibility { get; set; }

        public virtual bool Enabled { get; set; } = true;

        public Java.Lang.Object Tag { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public float Alpha { get; set; } = 1f;

        public float Elevation { get; set; }

        public OverScrollMode OverScrollMode { get; set; } = OverScrollMode.IfContentScrolls;

        public Color? BackgroundColor { get; private set; }

        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Right { get; private set; }

        public int Bottom { get; private set; }

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        public int MeasuredWidth { get; private set; }

        public int MeasuredHeight { get; private set; }

        /// <summary>
        /// Every view gets its own token here, where on Android all views attached to one window
        /// share the window's token.
        /// </summary>
        public IBinder WindowToken { get; } = new Binder();

        public bool IsFocused => focused;

        public event EventHandler Click;

        public event EventHandler<LongClickEventArgs> LongClick;

        public event EventHandler<TouchEventArgs> Touch;

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public void SetOnClickListener(IOnClickListener listener)
        {
            clickListener = listener;
        }

        /// <summary>
        /// Handlers of the Click event and a listener set with SetOnClickListener both run here,
        /// whereas in Mono.Android both use the view's single click listener, so setting one
        /// replaces the other.
        /// </summary>
        public virtual bool PerformClick()
        {
            var handled = Click != null || clickListener != null;
            Click?.Invoke(this, EventArgs.Empty);
            clickListener?.OnClick(this);
            return handled;
        }

        public virtual bool PerformLongClick()
        {
            var args = new LongClickEventArgs(true);
            LongClick?.Invoke(this, args);
            return LongClick != null && args.Handled;
        }

        /// <summary>
        /// Only this view's Touch handlers run; the event never reaches children or OnTouchEvent as
        /// it does on Android.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            var args = new TouchEventArgs(true, e);
            Touch?.Invoke(this, args);
            return Touch != null && args.Handled;
        }

        /// <summary>
        /// Focus is always granted and true returned, even for a view that is disabled, hidden or
        /// not focusable, where Android returns false.
        /// </summary>
        public bool RequestFocus()
        {
            if (!focused)
            {
                RootView.FindFocus()?.ClearFocus();
                focused = true;
                FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            }
            return true;
        }

        public void ClearFocus()
        {
            if (focused)
            {
                focused = false;
                FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
            }
            else
            {
                // A group clears the focus of the descendant that has it.
                FindFocus()?.ClearFocus();
            }
        }

        public virtual View FindFocus() => focused ? this : null;

        public View RootView
        {
            get
            {
                View view = this;
                while (view.Parent is View parent)
                {
                    view = parent;
                }
                return view;
            }
        }

        public View FindViewById(int id) => FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewTraversal(id);

        protected internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        public static View Inflate(Context context, int resource, ViewGroup root) =>
            LayoutInflater.From(context).Inflate(resource, root);

        public virtual void SetBackgroundColor(Color color)
        {
            BackgroundColor = color;
        }

        /// <summary>
        /// Empty here: no redraw is scheduled.
        /// </summary>
        public void Invalidate()
        {
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(DefaultSize(widthMeasureSpec), DefaultSize(heightMeasureSpec));
        }

        /// <summary>
        /// An Unspecified spec gives 0, where Android uses the view's suggested minimum size.
        /// </summary>
        static int DefaultSize(int measureSpec) =>
            MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? 0 : MeasureSpec.GetSize(measureSpec);

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        /// <summary>
        /// Only the bounds are stored; OnLayout is never called, so children of a group are not
        /// positioned.
        /// </summary>
        public void Layout(int l, int t, int r, int b)
        {
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
        }

        public static partial class MeasureSpec
        {
            const int ModeMask = unchecked((int)0xC0000000);

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);

            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);
        }

        public partial interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }

        public partial class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public partial class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        public partial class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }
    }

    public abstract partial class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        protected ViewGroup(Context context)
            : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        public int ChildCount => children.Count;

        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;

        public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView(View child)
        {
            AddView(child, -1);
        }

        public virtual void AddView(View child, int index)
        {
            if (child.Parent != null)
            {
                // Mono.Android raises Java.Lang.IllegalStateException for this case, not
                // InvalidOperationException.
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            // Any index outside 0..count becomes an append, whereas Android appends only for a
            // negative index and throws IndexOutOfBoundsException when the index is past the end.
            if (index < 0 || index > children.Count)
            {
                index = children.Count;
            }
            children.Insert(index, child);
            child.Parent = this;
            // A child added without layout params gets the group's defaults, as addView does.
            child.LayoutParameters ??= new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
        }

        public virtual void RemoveView(View view)
        {
            if (children.Remove(view))
            {
                view.Parent = null;
                ChildViewRemoved?.Invoke(this, new ChildViewRemovedEventArgs(this, view));
            }
        }

        public virtual void RemoveAllViews()
        {
            while (children.Count > 0)
            {
                RemoveView(children[children.Count - 1]);
            }
        }

        public override View FindFocus()
        {
            var own = base.FindFocus();
            if (own != null)
            {
                return own;
            }
            foreach (var child in children)
            {
                var found = child.FindFocus();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        protected internal override View FindViewTraversal(int id)
        {
            if (Id == id)
            {
                return this;
            }
            foreach (var child in children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public partial class ChildViewAddedEventArgs : EventArgs
        {
            public ChildViewAddedEventArgs(View parent, View child)
            {
                Parent = parent;
                Child = child;
            }

            public View Parent { get; }

            public View Child { get; }
        }

        public partial class ChildViewRemovedEventArgs : EventArgs
        {
            public ChildViewRemovedEventArgs(View parent, View child)
            {
                Parent = parent;
                Child = child;
            }

            public View Parent { get; }

            public View Child { get; }
        }
    }

    // Builds view trees from the app's layout resources; the phone does the building.
    public partial class LayoutInflater : Java.Lang.Object
    {
        LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public static LayoutInflater FromContext(Context context) => From(context);

        public virtual View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = null;
            HostInflate(resource, root, ref view);
            if (view == null)
            {
                throw new InflateException("Layout resource ID #0x" + resource.ToString("x") + " could not be inflated.");
            }
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        partial void HostInflate(int resource, ViewGroup root, ref View view);
    }

    public partial class InflateException : Exception
    {
        public InflateException(string message)
            : base(message)
        {
        }
    }

    public partial interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
    }

    public partial interface IMenu : IJavaObject
    {
        IMenuItem FindItem(int id);

        int Size();

        IMenuItem GetItem(int index);
    }

    // A menu filled by MenuInflater.
    public partial class Menu : Java.Lang.Object, IMenu
    {
        readonly List<MenuItem> items = new List<MenuItem>();

        public MenuItem Add(int itemId, string title)
        {
            var item = new MenuItem(itemId, title);
            items.Add(item);
            return item;
        }

        public IMenuItem FindItem(int id) => items.Find(x => x.ItemId == id);

        public int Size() => items.Count;

        public IMenuItem GetItem(int index) => items[index];
    }

    public partial class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int itemId, string title)
        {
            ItemId = itemId;
            Title = title;
        }

        public int ItemId { get; }

        public string Title { get; set; }
    }

    public partial class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public virtual void Inflate(int menuRes, IMenu menu)
        {
            HostInflate(menuRes, menu);
        }

        partial void HostInflate(int menuRes, IMenu menu);
    }

    public partial class Display : Java.Lang.Object
    {
        public void GetMetrics(DisplayMetrics outMetrics)
        {
            var metrics = Android.App.Application.Context?.Resources.DisplayMetrics ?? new DisplayMetrics();
            outMetrics.WidthPixels = metrics.WidthPixels;
            outMetrics.HeightPixels = metrics.HeightPixels;
            outMetrics.Density = metrics.Density;
        }
    }

    public partial interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    sealed partial class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public partial class Window : Java.Lang.Object
    {
        readonly HashSet<WindowFeatures> features = new HashSet<WindowFeatures>();

        /// <summary>
        /// Always succeeds here, even after content has been set, where Android throws
        /// AndroidRuntimeException once the content view exists.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId)
        {
            features.Add(featureId);
            return true;
        }

        public bool HasFeature(WindowFeatures featureId) => features.Contains(featureId);
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    public partial class InputMethodManager : Java.Lang.Object
    {
        public bool IsSoftInputShown { get; internal set; }

        /// <summary>
        /// The token and flags are ignored, so ImplicitOnly still hides a keyboard that was shown
        /// explicitly.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            var wasShown = IsSoftInputShown;
            IsSoftInputShown = false;
            return wasShown;
        }
    }
}
