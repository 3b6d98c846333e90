// Stand-in for an activity's window (Android.App.Activity.Window, Android.Views.Window.DecorView in Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using Android.Views;

namespace Android.App
{
    public partial class Activity
    {
        Window window;

        // The window's decor view is the top of the view tree the activity set as its content.
        public Window Window => window ??= new Window { Decor = () => ContentView };
    }
}

namespace Android.Views
{
    public partial class Window
    {
        internal Func<View> Decor { get; set; }

        public View DecorView => Decor?.Invoke();
    }
}
