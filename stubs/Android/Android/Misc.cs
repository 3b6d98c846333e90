// Stand-in for Android.Text, Android.Util and the namespaces the app only imports (Android.Provider, Android.Preferences, Android.Speech.Tts, Android.Support.Customtabs) of Mono.Android, written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        TextFlagNoSuggestions = 0x80000
    }

    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }
}

namespace Android.Util
{
    public partial interface IAttributeSet : IJavaObject
    {
    }

    public partial class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// A new DisplayMetrics starts with these fixed nonzero values here, where Android's
        /// constructor leaves every field at zero.
        /// </summary>
        public float Density { get; set; } = 2.75f;

        public int WidthPixels { get; set; } = 1080;

        public int HeightPixels { get; set; } = 2340;
    }

    public partial class TypedValue : Java.Lang.Object
    {
        public int ResourceId { get; set; }

        public int Data { get; set; }
    }

    // Android's log; lines go to the debug output.
    public static partial class Log
    {
        public static int Info(string tag, string msg) => Write("I", tag, msg);

        public static int Error(string tag, string msg) => Write("E", tag, msg);

        /// <summary>
        /// Lines go only to System.Diagnostics debug output; nothing reaches logcat.
        /// </summary>
        static int Write(string level, string tag, string msg)
        {
            var line = level + "/" + tag + ": " + msg;
            System.Diagnostics.Debug.WriteLine(line);
            return line.Length;
        }
    }
}

namespace Android.Provider
{
    internal static partial class NamespaceMarker
    {
    }
}

namespace Android.Preferences
{
    internal static partial class NamespaceMarker
    {
    }
}

namespace Android.Speech.Tts
{
    internal static partial class NamespaceMarker
    {
    }
}

namespace Android.Support.Customtabs
{
    internal static partial class NamespaceMarker
    {
    }
}
