// Stand-in for AndroidX.CardView.Widget and AndroidX.DrawerLayout.Widget (Xamarin.AndroidX.CardView, Xamarin.AndroidX.DrawerLayout), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.CardView.Widget
{
    public partial class CardView : FrameLayout
    {
        public CardView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// A fixed default; CardView on Android picks a light or dark default from the theme's
        /// background colour.
        /// </summary>
        public ColorStateList CardBackgroundColor { get; private set; } = ColorStateList.ValueOf(unchecked((int)0xFFFFFFFF));

        // True once the app has set the colour.
        internal bool CardColorSet { get; private set; }

        public virtual void SetCardBackgroundColor(int color)
        {
            CardBackgroundColor = ColorStateList.ValueOf(color);
            CardColorSet = true;
        }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    // Opening and closing tell the listeners and raise DrawerOpened/DrawerClosed at once (no animation here).
    public partial class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;

        readonly List<IDrawerListener> listeners = new List<IDrawerListener>();
        bool open;

        public DrawerLayout(Context context)
            : base(context)
        {
        }

        public int LockMode { get; private set; } = LockModeUnlocked;

        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;

        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

        public virtual void AddDrawerListener(IDrawerListener listener)
        {
            listeners.Add(listener);
        }

        /// <summary>
        /// gravity is ignored here and in OpenDrawer and CloseDrawer, so one flag stands for every
        /// drawer; DrawerLayout on Android tracks each drawer by its gravity.
        /// </summary>
        public bool IsDrawerOpen(int gravity) => open;

        public virtual void SetDrawerLockMode(int lockMode)
        {
            LockMode = lockMode;
            if (lockMode == LockModeLockedClosed && open)
            {
                CloseDrawer(AndroidX.Core.View.GravityCompat.Start);
            }
        }

        public virtual void OpenDrawer(int gravity)
        {
            if (open)
            {
                return;
            }
            open = true;
            foreach (var listener in listeners.ToArray())
            {
                listener.OnDrawerOpened(this);
            }
            DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(this));
        }

        public virtual void CloseDrawer(int gravity)
        {
            if (!open)
            {
                return;
            }
            open = false;
            foreach (var listener in listeners.ToArray())
            {
                listener.OnDrawerClosed(this);
            }
            DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(this));
        }

        public partial interface IDrawerListener : IJavaObject
        {
            void OnDrawerOpened(View drawerView);

            void OnDrawerClosed(View drawerView);
        }

        public partial class DrawerOpenedEventArgs : EventArgs
        {
            public DrawerOpenedEventArgs(View drawerView)
            {
                DrawerView = drawerView;
            }

            public View DrawerView { get; }
        }

        public partial class DrawerClosedEventArgs : EventArgs
        {
            public DrawerClosedEventArgs(View drawerView)
            {
                DrawerView = drawerView;
            }

            public View DrawerView { get; }
        }
    }
}
