// Stand-in for Android.Widget (Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public partial class TextView : View
    {
        string text = "";

        public TextView(Context context)
            : base(context)
        {
        }

        // Setting the text raises TextChanged, as Android's text watchers are told of every setText.
        public string Text
        {
            get => text;
            set
            {
                var before = text;
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before.Length, text.Length));
            }
        }

        public string Hint { get; set; }

        public InputTypes InputType { get; set; } = InputTypes.ClassText;

        public Color? TextColor { get; private set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }
    }

    public partial class EditText : TextView
    {
        public EditText(Context context)
            : base(context)
        {
        }
    }

    public partial class Button : TextView
    {
        public Button(Context context)
            : base(context)
        {
        }
    }

    public partial class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context)
            : base(context)
        {
        }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void Toggle()
        {
            Checked = !Checked;
        }

        // A tap toggles first, then the click listeners run, as on Android.
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context context)
            : base(context)
        {
        }
    }

    public partial class SeekBar : View
    {
        int progress;

        public SeekBar(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Setting Max here leaves a larger current Progress as it stands, while Android's
        /// ProgressBar lowers the progress to the new maximum.
        /// </summary>
        public int Max { get; set; } = 100;

        public int Progress
        {
            get => progress;
            set => SetProgress(value, false);
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        // What a drag by the user does.
        public void SetProgressFromUser(int value)
        {
            SetProgress(value, true);
        }

        void SetProgress(int value, bool fromUser)
        {
            value = Math.Max(0, Math.Min(Max, value));
            if (value != progress)
            {
                progress = value;
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, value, fromUser));
            }
        }

        public partial class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                SeekBar = seekBar;
                Progress = progress;
                FromUser = fromUser;
            }

            public SeekBar SeekBar { get; }

            public int Progress { get; }

            public bool FromUser { get; }
        }
    }

    public partial class ImageView : View
    {
        public ImageView(Context context)
            : base(context)
        {
        }

        public Drawable Drawable { get; private set; }

        // The drawable resource last set with SetImageResource (0 when none).
        public int ImageResource { get; private set; }

        public bool AdjustViewBounds { get; private set; }

        public GravityFlags ForegroundGravity { get; private set; }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
        }

        public virtual void SetImageResource(int resId)
        {
            ImageResource = resId;
            Drawable = Context.Resources.GetDrawable(resId, Context.Theme);
        }

        public virtual void SetAdjustViewBounds(bool adjustViewBounds)
        {
            AdjustViewBounds = adjustViewBounds;
        }

        /// <summary>
        /// The filter goes onto the current drawable, or onto a new empty one when none is set, and
        /// is lost when a later SetImageDrawable or SetImageResource replaces it; Android's
        /// ImageView keeps the filter and applies it to later drawables too.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
            (Drawable ??= new Drawable()).SetColorFilter(color, mode);
        }

        public void SetForegroundGravity(GravityFlags foregroundGravity)
        {
            ForegroundGravity = foregroundGravity;
        }
    }

    // An indeterminate spinner; layouts show it while work runs.
    public partial class ProgressBar : View
    {
        public ProgressBar(Context context)
            : base(context)
        {
        }
    }

    public partial class ImageButton : ImageView
    {
        public ImageButton(Context context)
            : base(context)
        {
        }
    }

    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context)
            : base(context)
        {
        }
    }

    public partial class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context)
            : base(context)
        {
        }
    }

    public partial class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context)
            : base(context)
        {
        }
    }

    public partial class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context)
            : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        public Orientation Orientation { get; set; }

        public new partial class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height)
                : base(width, height)
            {
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public partial interface IListAdapter : IJavaObject
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract partial class AdapterView : ViewGroup
    {
        protected AdapterView(Context context)
            : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        // What a tap on an item does.
        public bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return ItemClick != null;
        }

        public partial class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }
    }

    // The phone lays out the grid from Adapter when it shows it.
    public partial class GridView : AdapterView
    {
        public GridView(Context context)
            : base(context)
        {
        }

        public GridView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public GridView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        IListAdapter adapter;

        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                HostAdapterChanged();
            }
        }

        partial void HostAdapterChanged();
    }

    public partial interface IFilterable : IJavaObject
    {
        Filter Filter { get; }
    }

    // Filters on a worker thread and publishes on the thread that asked, as Android does.
    public abstract partial class Filter : Java.Lang.Object
    {
        protected internal abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);

        protected internal abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);

        /// <summary>
        /// Each call starts its own filtering task, so several calls made close together may all
        /// publish, in any order; Android's Filter drops requests still waiting when a new one
        /// arrives. With no SynchronizationContext, PublishResults runs on the worker thread.
        /// </summary>
        public void InvokeFilter(string constraint)
        {
            var text = constraint == null ? null : new CharSequence(constraint);
            var context = SynchronizationContext.Current;
            context?.OperationStarted();
            Task.Run(() => PerformFiltering(text)).ContinueWith(done =>
            {
                var results = done.IsFaulted ? new FilterResults() : done.Result;
                if (context == null)
                {
                    PublishResults(text, results);
                }
                else
                {
                    context.Post(_ => PublishResults(text, results), null);
                    context.OperationCompleted();
                }
            }, TaskScheduler.Default);
        }

        public partial class FilterResults : Java.Lang.Object
        {
            public Java.Lang.Object Values { get; set; }

            public int Count { get; set; }
        }

        sealed partial class CharSequence : Java.Lang.Object, Java.Lang.ICharSequence
        {
            readonly string text;

            public CharSequence(string text)
            {
                this.text = text;
            }

            public IEnumerator<char> GetEnumerator() => text.GetEnumerator();

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => text.GetEnumerator();

            public override string ToString() => text;
        }
    }

    public partial class PopupMenu : Java.Lang.Object
    {
        public bool IsShowing { get; private set; }

        public void Dismiss()
        {
            IsShowing = false;
        }
    }

    public partial class Toast : Java.Lang.Object
    {
        Toast(Context context, string text, ToastLength duration)
        {
            Context = context;
            Text = text;
            Duration = duration;
        }

        public Context Context { get; }

        public string Text { get; }

        public ToastLength Duration { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text, duration);

        public void Show()
        {
            HostShow();
        }

        partial void HostShow();
    }

    // Keeps every call made on it, in order; the phone applies them to the widget's view.
    public partial class RemoteViews : Java.Lang.Object
    {
        readonly List<Call> calls = new List<Call>();

        public RemoteViews(string packageName, int layoutId)
        {
            PackageName = packageName;
            LayoutId = layoutId;
        }

        public string PackageName { get; }

        public int LayoutId { get; }

        public IReadOnlyList<Call> Calls
        {
            get
            {
                lock (calls)
                {
                    return calls.ToArray();
                }
            }
        }

        void Record(string method, int viewId, object value, string name = null)
        {
            lock (calls)
            {
                calls.Add(new Call(method, viewId, name, value));
            }
        }

        public void SetTextViewText(int viewId, string text) => Record(nameof(SetTextViewText), viewId, text);

        public void SetTextColor(int viewId, Color color) => Record(nameof(SetTextColor), viewId, color);

        public void SetImageViewResource(int viewId, int srcId) => Record(nameof(SetImageViewResource), viewId, srcId);

        public void SetInt(int viewId, string methodName, int value) => Record(nameof(SetInt), viewId, value, methodName);

        public void SetViewVisibility(int viewId, ViewStates visibility) => Record(nameof(SetViewVisibility), viewId, visibility);

        public void SetOnClickPendingIntent(int viewId, PendingIntent pendingIntent) => Record(nameof(SetOnClickPendingIntent), viewId, pendingIntent);

        public void SetPendingIntentTemplate(int viewId, PendingIntent pendingIntentTemplate) => Record(nameof(SetPendingIntentTemplate), viewId, pendingIntentTemplate);

        public void SetOnClickFillInIntent(int viewId, Intent fillInIntent) => Record(nameof(SetOnClickFillInIntent), viewId, fillInIntent);

        public void SetRemoteAdapter(int viewId, Intent intent) => Record(nameof(SetRemoteAdapter), viewId, intent);

        // One kept call: Name is the method name given to SetInt.
        public sealed partial class Call
        {
            public Call(string method, int viewId, string name, object value)
            {
                Method = method;
                ViewId = viewId;
                Name = name;
                Value = value;
            }

            public string Method { get; }

            public int ViewId { get; }

            public string Name { get; }

            public object Value { get; }
        }
    }

    public abstract partial class RemoteViewsService : Service
    {
        public abstract IRemoteViewsFactory OnGetViewFactory(Intent intent);

        public partial interface IRemoteViewsFactory : IJavaObject
        {
            int Count { get; }

            bool HasStableIds { get; }

            RemoteViews LoadingView { get; }

            int ViewTypeCount { get; }

            long GetItemId(int position);

            RemoteViews GetViewAt(int position);

            void OnCreate();

            void OnDataSetChanged();

            void OnDestroy();
        }
    }
}
