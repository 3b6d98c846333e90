// Stand-in for Google.Android.Material widgets (AppBar, Button, CheckBox, Chip, Internal, Navigation, TextField; BottomSheet and BottomNavigation only imported) of Xamarin.Google.Android.Material, written for the myDepartures app on the stand-in phone; not the real library.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;

namespace Google.Android.Material.AppBar
{
    public partial class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context)
            : base(context)
        {
        }
    }

    public partial class CollapsingToolbarLayout : FrameLayout
    {
        public CollapsingToolbarLayout(Context context)
            : base(context)
        {
        }

        public string Title { get; set; }
    }

    public partial class MaterialToolbar : Toolbar
    {
        public MaterialToolbar(Context context)
            : base(context)
        {
        }
    }
}

namespace Google.Android.Material.Button
{
    public partial class MaterialButton : AppCompatButton
    {
        public MaterialButton(Context context)
            : base(context)
        {
        }
    }

    // A single-selection group: checking one button unchecks the one before.
    public partial class MaterialButtonToggleGroup : LinearLayout
    {
        public MaterialButtonToggleGroup(Context context)
            : base(context)
        {
        }

        public int CheckedButtonId { get; private set; } = -1;

        public event EventHandler<ButtonCheckedEventArgs> ButtonChecked;

        /// <summary>
        /// Always single selection, and any id is accepted. The real group lets several buttons be
        /// checked unless singleSelection is set, and it checks only its own buttons.
        /// </summary>
        public void Check(int id)
        {
            if (id == CheckedButtonId)
            {
                return;
            }
            var old = CheckedButtonId;
            CheckedButtonId = id;
            if (old != -1)
            {
                ButtonChecked?.Invoke(this, new ButtonCheckedEventArgs(this, old, false));
            }
            ButtonChecked?.Invoke(this, new ButtonCheckedEventArgs(this, id, true));
        }

        public partial class ButtonCheckedEventArgs : EventArgs
        {
            public ButtonCheckedEventArgs(MaterialButtonToggleGroup p0, int p1, bool p2)
            {
                P0 = p0;
                P1 = p1;
                P2 = p2;
            }

            public MaterialButtonToggleGroup P0 { get; }

            public int P1 { get; }

            public bool P2 { get; }
        }
    }
}

namespace Google.Android.Material.CheckBox
{
    public partial class MaterialCheckBox : AppCompatCheckBox
    {
        public MaterialCheckBox(Context context)
            : base(context)
        {
        }
    }
}

namespace Google.Android.Material.Internal
{
    public partial class FlowLayout : ViewGroup
    {
        public FlowLayout(Context context)
            : base(context)
        {
        }
    }
}

namespace Google.Android.Material.Chip
{
    public partial class Chip : AppCompatCheckBox
    {
        View.IOnClickListener closeIconClickListener;

        public Chip(Context context)
            : base(context)
        {
        }

        public bool CloseIconVisible { get; set; }

        public int ChipIconResource { get; private set; }

        public virtual void SetChipIconResource(int id)
        {
            // Only records the id; no icon is loaded or drawn.
            ChipIconResource = id;
        }

        public virtual void SetOnCloseIconClickListener(View.IOnClickListener listener)
        {
            closeIconClickListener = listener;
        }

        // What a tap on the close icon does.
        public bool PerformCloseIconClick()
        {
            closeIconClickListener?.OnClick(this);
            return closeIconClickListener != null;
        }
    }

    public partial class ChipGroup : Google.Android.Material.Internal.FlowLayout
    {
        public ChipGroup(Context context)
            : base(context)
        {
        }
    }
}

namespace Google.Android.Material.Navigation
{
    public partial class NavigationView : FrameLayout
    {
        IOnNavigationItemSelectedListener listener;

        public NavigationView(Context context)
            : base(context)
        {
        }

        // The drawer's items, filled from the app:menu resource.
        public IMenu Menu { get; } = new Menu();

        public virtual void SetNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener)
        {
            this.listener = listener;
        }

        // What picking a drawer item does.
        public bool PerformItemSelected(int itemId)
        {
            var item = Menu.FindItem(itemId);
            return item != null && listener != null && listener.OnNavigationItemSelected(item);
        }

        public partial interface IOnNavigationItemSelectedListener : IJavaObject
        {
            bool OnNavigationItemSelected(IMenuItem item);
        }
    }
}

namespace Google.Android.Material.TextField
{
    public partial class TextInputEditText : AppCompatEditText
    {
        public TextInputEditText(Context context)
            : base(context)
        {
        }
    }

    public partial class TextInputLayout : LinearLayout
    {
        View.IOnClickListener endIconClickListener;

        public TextInputLayout(Context context)
            : base(context)
        {
        }

        public string Hint { get; set; }

        /// <summary>
        /// Only stored. The real TextInputLayout also turns on its error display and shows the text
        /// below the field.
        /// </summary>
        public string Error { get; set; }

        public Drawable EndIconDrawable { get; set; } = new Drawable();

        public virtual void SetEndIconOnClickListener(View.IOnClickListener listener)
        {
            endIconClickListener = listener;
        }

        // What a tap on the end icon does.
        public bool PerformEndIconClick()
        {
            endIconClickListener?.OnClick(this);
            return endIconClickListener != null;
        }
    }
}

// Imported by the app only; nothing in them is used.
namespace Google.Android.Material.BottomSheet
{
    internal static partial class NamespaceMarker
    {
    }
}

namespace Google.Android.Material.BottomNavigation
{
    internal static partial class NamespaceMarker
    {
    }
}
