// Stand-in for Android.Graphics and Android.Graphics.Drawables (Mono.Android), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Android.Graphics
{
    // An ARGB colour packed in one int (0xAARRGGBB), as Android keeps colours.
    public partial struct Color : IEquatable<Color>
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(int r, int g, int b)
            : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
        }

        public byte A => (byte)((argb >> 24) & 0xff);

        public byte R => (byte)((argb >> 16) & 0xff);

        public byte G => (byte)((argb >> 8) & 0xff);

        public byte B => (byte)(argb & 0xff);

        public int ToArgb() => argb;

        public static Color Black => new Color(unchecked((int)0xFF000000));

        public static Color DarkGray => new Color(unchecked((int)0xFFA9A9A9));

        public static Color Gray => new Color(unchecked((int)0xFF808080));

        public static Color Red => new Color(unchecked((int)0xFFFF0000));

        public static Color Transparent => new Color(0x00FFFFFF);

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

        public static int GetRedComponent(int color) => (color >> 16) & 0xff;

        public static int GetGreenComponent(int color) => (color >> 8) & 0xff;

        public static int GetBlueComponent(int color) => color & 0xff;

        static readonly Dictionary<string, uint> named = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            ["black"] = 0xFF000000, ["darkgray"] = 0xFF444444, ["darkgrey"] = 0xFF444444, ["gray"] = 0xFF888888,
            ["grey"] = 0xFF888888, ["lightgray"] = 0xFFCCCCCC, ["lightgrey"] = 0xFFCCCCCC, ["white"] = 0xFFFFFFFF,
            ["red"] = 0xFFFF0000, ["green"] = 0xFF00FF00, ["blue"] = 0xFF0000FF, ["yellow"] = 0xFFFFFF00,
            ["cyan"] = 0xFF00FFFF, ["magenta"] = 0xFFFF00FF, ["aqua"] = 0xFF00FFFF, ["fuchsia"] = 0xFFFF00FF,
            ["lime"] = 0xFF00FF00, ["maroon"] = 0xFF800000, ["navy"] = 0xFF000080, ["olive"] = 0xFF808000,
            ["purple"] = 0xFF800080, ["silver"] = 0xFFC0C0C0, ["teal"] = 0xFF008080, ["transparent"] = 0
        };

        // "#RRGGBB", "#AARRGGBB" or a colour name, as Android's Color.parseColor.
        public static Color ParseColor(string colorString)
        {
            if (!string.IsNullOrEmpty(colorString) && colorString[0] == '#'
                && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var value))
            {
                if (colorString.Length == 7)
                {
                    value |= 0xFF000000;
                }
                return new Color(unchecked((int)value));
            }
            if (colorString != null && named.TryGetValue(colorString, out var known))
            {
                return new Color(unchecked((int)known));
            }
            // A string that is neither a colour name nor a hex colour throws
            // System.ArgumentException here, where Mono.Android raises
            // Java.Lang.IllegalArgumentException.
            throw new ArgumentException("Unknown color");
        }

        public static implicit operator int(Color c) => c.argb;

        public static bool operator ==(Color a, Color b) => a.argb == b.argb;

        public static bool operator !=(Color a, Color b) => a.argb != b.argb;

        public bool Equals(Color other) => argb == other.argb;

        public override bool Equals(object obj) => obj is Color other && other.argb == argb;

        public override int GetHashCode() => argb;

        public override string ToString() => "#" + ((uint)argb).ToString("X8");
    }

    public enum BlendMode
    {
        SrcAtop = 10
    }

    public partial class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            SrcAtop = 9
        }
    }

    public partial class ColorFilter : Java.Lang.Object
    {
    }

    public partial class BlendModeColorFilter : ColorFilter
    {
        public BlendModeColorFilter(int color, BlendMode mode)
        {
            Color = color;
            Mode = mode;
        }

        public int Color { get; }

        public BlendMode Mode { get; }
    }

    public partial class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(int color, PorterDuff.Mode mode)
        {
            Color = color;
            Mode = mode;
        }

        public int Color { get; }

        public PorterDuff.Mode Mode { get; }
    }

    public partial class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Right { get; set; }

        public float Bottom { get; set; }

        public float Width() => Right - Left;

        public float Height() => Bottom - Top;

        public float CenterX() => (Left + Right) / 2f;

        public float CenterY() => (Top + Bottom) / 2f;
    }

    public partial class Paint : Java.Lang.Object
    {
        public Color Color { get; set; } = Color.Black;

        public bool AntiAlias { get; set; }

        public float StrokeWidth { get; set; }

        public float TextSize { get; set; } = 12f;

        public Style PaintStyle { get; private set; } = Style.Fill;

        public void SetStyle(Style style)
        {
            PaintStyle = style;
        }

        // No fonts here: each character counts as half the text size.
        public float MeasureText(string text) => (text?.Length ?? 0) * TextSize * 0.5f;

        public enum Style
        {
            Fill = 0,
            Stroke = 1,
            FillAndStroke = 2
        }
    }

    // Nothing is drawn on the text screen; the last filled colour and text are kept for the phone
    // to tell what the app drew under a swiped row.
    public partial class Canvas : Java.Lang.Object
    {
        internal Color? Fill { get; private set; }

        internal string Text { get; private set; }

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
        {
            // A paint set to Stroke leaves the kept Fill as it was, so only filled or
            // fill-and-stroke shapes change what the phone sees under a row.
            Fill = paint.PaintStyle == Paint.Style.Stroke ? Fill : paint.Color;
        }

        public void DrawText(string text, float x, float y, Paint paint)
        {
            // Only the last text is kept; earlier texts in the same draw pass are overwritten, and
            // the position and paint are ignored.
            Text = text;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public partial class Drawable : Java.Lang.Object
    {
        // The drawable resource it was made from (0 when none).
        public int ResourceId { get; internal set; }

        public int Alpha { get; private set; } = 255;

        public ColorFilter ColorFilter { get; private set; }

        public int? Tint { get; private set; }

        /// <summary>
        /// These setters only record their values; nothing is ever drawn with the alpha, filter or
        /// tint.
        /// </summary>
        public virtual void SetAlpha(int alpha)
        {
            Alpha = alpha;
        }

        public virtual void SetColorFilter(ColorFilter colorFilter)
        {
            ColorFilter = colorFilter;
        }

        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
            SetColorFilter(new PorterDuffColorFilter(color, mode));
        }

        public virtual void SetTint(int tintColor)
        {
            Tint = tintColor;
        }
    }

    public partial class AnimatedVectorDrawable : Drawable
    {
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Nothing animates: IsRunning turns true and nothing here ever sets it back, whereas
        /// Android's flag goes false once the animation ends.
        /// </summary>
        public void Start()
        {
            IsRunning = true;
        }
    }
}

namespace Android.Icu.Text
{
    public partial class CaseMap : Java.Lang.Object
    {
    }
}
