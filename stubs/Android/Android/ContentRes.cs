// Stand-in for Android.Content.Res (Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
using System.Collections.Generic;
using System.IO;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    // The app's resource values; the phone loads them from the app's values files.
    public partial class Resources : Java.Lang.Object
    {
        internal Dictionary<int, string> Strings { get; } = new Dictionary<int, string>();
        internal Dictionary<int, int> Colors { get; } = new Dictionary<int, int>();
        internal Dictionary<int, float> Dimensions { get; } = new Dictionary<int, float>();
        // "type/name" (e.g. "id/shortName1") to id.
        internal Dictionary<string, int> Identifiers { get; } = new Dictionary<string, int>();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        internal Theme AppTheme { get; set; } = new Theme();

        /// <summary>
        /// Only strings, colours and dimensions stored in these tables resolve, and the theme
        /// argument of GetColor is ignored.
        /// </summary>
        public string GetString(int id) =>
            Strings.TryGetValue(id, out var value) ? value : throw new NotFoundException("String resource ID #0x" + id.ToString("x"));

        public int GetColor(int id, Theme theme) =>
            Colors.TryGetValue(id, out var value) ? value : throw new NotFoundException("Color resource ID #0x" + id.ToString("x"));

        public float GetDimension(int id) =>
            Dimensions.TryGetValue(id, out var value) ? value : throw new NotFoundException("Dimension resource ID #0x" + id.ToString("x"));

        /// <summary>
        /// The defPackage argument is ignored: only the defType/name key is looked up, and 0 comes
        /// back when it is missing, as on Android.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) =>
            Identifiers.TryGetValue(defType + "/" + name, out var id) ? id : 0;

        public Drawable GetDrawable(int id, Theme theme)
        {
            Drawable drawable = null;
            HostGetDrawable(id, ref drawable);
            // An unknown id gives a plain Drawable carrying that id, where Android throws
            // Resources.NotFoundException.
            return drawable ?? new Drawable { ResourceId = id };
        }

        partial void HostGetDrawable(int id, ref Drawable drawable);

        public partial class Theme : Java.Lang.Object
        {
            // Theme attribute id to the resource id it points at.
            internal Dictionary<int, int> Attributes { get; } = new Dictionary<int, int>();

            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs)
            {
                if (!Attributes.TryGetValue(resid, out var value))
                {
                    return false;
                }
                outValue.ResourceId = value;
                outValue.Data = value;
                return true;
            }
        }

        public partial class NotFoundException : System.Exception
        {
            public NotFoundException(string message)
                : base(message)
            {
            }
        }
    }

    public partial class Configuration : Java.Lang.Object
    {
    }

    public partial class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int defaultColor)
        {
            DefaultColor = defaultColor;
        }

        public int DefaultColor { get; }

        public static ColorStateList ValueOf(int color) => new ColorStateList(color);
    }

    // The app's assets; the phone reads them from the app's files.
    public partial class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName)
        {
            Stream stream = null;
            HostOpen(fileName, ref stream);
            // A missing asset throws System.IO.FileNotFoundException, where Mono.Android raises
            // Java.IO.FileNotFoundException.
            return stream ?? throw new FileNotFoundException(fileName);
        }

        partial void HostOpen(string fileName, ref Stream stream);
    }
}
