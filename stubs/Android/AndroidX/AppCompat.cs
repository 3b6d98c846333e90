// Stand-in for AndroidX.AppCompat.App, AndroidX.AppCompat.Widget and AndroidX.AppCompat.Content.Res (Xamarin.AndroidX.AppCompat), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using DrawerLayoutWidget = AndroidX.DrawerLayout.Widget.DrawerLayout;

namespace AndroidX.AppCompat.App
{
    public partial class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        // A theme with an action bar gives one from the start; SetSupportActionBar puts a toolbar in its place.
        public ActionBar SupportActionBar { get; private set; } = new ActionBar(null);

        public virtual void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            SupportActionBar = new ActionBar(toolbar);
        }

        /// <summary>
        /// This always returns false and does nothing, while AppCompat navigates to the parent
        /// activity when one is declared and then returns true.
        /// </summary>
        public virtual bool OnSupportNavigateUp() => false;
    }

    public partial class ActionBar : Java.Lang.Object
    {
        internal ActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            Toolbar = toolbar;
        }

        internal AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }

        public string Title { get; set; }

        public bool DisplayHomeAsUpEnabled { get; private set; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
            DisplayHomeAsUpEnabled = showHomeAsUp;
        }
    }

    public partial class AppCompatDelegate : Java.Lang.Object
    {
        public const int ModeNightFollowSystem = -1;
        public const int ModeNightNo = 1;
        public const int ModeNightYes = 2;

        /// <summary>
        /// Setting the mode here only stores it; AppCompat applies a changed default night mode to
        /// running activities and recreates them as needed.
        /// </summary>
        public static int DefaultNightMode { get; set; } = ModeNightFollowSystem;
    }

    public partial class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayoutWidget.IDrawerListener
    {
        public ActionBarDrawerToggle(Android.App.Activity activity, DrawerLayoutWidget drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            Activity = activity;
            DrawerLayout = drawerLayout;
        }

        internal Android.App.Activity Activity { get; }

        internal DrawerLayoutWidget DrawerLayout { get; }

        // True while the toolbar's Home button shows the drawer icon rather than Up.
        public bool DrawerIndicatorEnabled { get; set; } = true;

        public bool DrawerOpen { get; private set; }

        public virtual void SyncState()
        {
            DrawerOpen = DrawerLayout.IsDrawerOpen(AndroidX.Core.View.GravityCompat.Start);
        }

        public virtual void OnDrawerOpened(View drawerView)
        {
            DrawerOpen = true;
        }

        public virtual void OnDrawerClosed(View drawerView)
        {
            DrawerOpen = false;
        }
    }

    public partial class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context)
            : base(context)
        {
        }
    }

    // Built by MaterialAlertDialogBuilder; the phone presses its buttons with PerformButtonClick.
    public partial class AlertDialog : AppCompatDialog
    {
        internal AlertDialog(Context context)
            : base(context)
        {
        }

        public string Title { get; internal set; }

        public string Message { get; internal set; }

        public int IconId { get; internal set; }

        public View View { get; internal set; }

        internal Button[] Buttons { get; } = new Button[3];

        public string GetButtonText(Android.Content.DialogButtonType which) => Buttons[Index(which)]?.Text;

        // Runs the button's handler with Which = -1/-2/-3, then closes the dialog.
        public void PerformButtonClick(Android.Content.DialogButtonType which)
        {
            var button = Buttons[Index(which)];
            if (button == null)
            {
                return;
            }
            button.Handler?.Invoke(this, new DialogClickEventArgs((int)which));
            button.Listener?.OnClick(this, (int)which);
            Dismiss();
        }

        static int Index(Android.Content.DialogButtonType which) => -(int)which - 1;

        internal sealed class Button
        {
            public string Text;
            public EventHandler<DialogClickEventArgs> Handler;
            public IDialogInterfaceOnClickListener Listener;
        }

        public partial class Builder : Java.Lang.Object
        {
            public Builder(Context context, int themeResId)
            {
                Context = context;
                ThemeResId = themeResId;
            }

            public Context Context { get; }

            public int ThemeResId { get; }
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public partial class Toolbar : ViewGroup
    {
        public Toolbar(Context context)
            : base(context)
        {
        }
    }

    public partial class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context)
            : base(context)
        {
        }
    }

    public partial class AppCompatButton : Button
    {
        public AppCompatButton(Context context)
            : base(context)
        {
        }
    }

    public partial class AppCompatCheckBox : CheckBox
    {
        public AppCompatCheckBox(Context context)
            : base(context)
        {
        }
    }

    public partial class PopupMenu : Java.Lang.Object
    {
        public PopupMenu(Context context, View anchor)
        {
            Anchor = anchor;
            MenuInflater = new MenuInflater(context);
        }

        public View Anchor { get; }

        public IMenu Menu { get; } = new Menu();

        public MenuInflater MenuInflater { get; }

        public bool IsShowing { get; private set; }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Show()
        {
            IsShowing = true;
            HostShow();
        }

        public void Dismiss()
        {
            IsShowing = false;
        }

        // What picking an item does: the item's handlers run and the menu closes.
        public bool PerformItemClick(int itemId)
        {
            var item = Menu.FindItem(itemId);
            if (item == null)
            {
                return false;
            }
            Dismiss();
            var args = new MenuItemClickEventArgs(item);
            MenuItemClick?.Invoke(this, args);
            return args.Handled;
        }

        partial void HostShow();

        public partial class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item)
            {
                Item = item;
                Handled = true;
            }

            public IMenuItem Item { get; }

            public bool Handled { get; set; }
        }
    }
}

// Imported by the app only; nothing in it is used.
namespace AndroidX.AppCompat.Content.Res
{
    internal static partial class NamespaceMarker
    {
    }
}
