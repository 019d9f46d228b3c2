// Stand-in for the Android.Graphics members the Droid renderers use (Mono.Android exists only on a
// device). Nothing reaches a screen here: a Canvas records what is drawn on it and drawables keep the
// values they were given, so whoever runs the app can read back what the renderers painted.
using System;
using System.Collections.Generic;

namespace Android.Graphics
{
    /// <summary>A colour as 8-bit alpha, red, green and blue.</summary>
    public struct Color : IEquatable<Color>
    {
        public static readonly Color Transparent = new Color(0);
        public static readonly Color LightGray = new Color(unchecked((int)0xFFD3D3D3));

        private readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            _argb = (a << 24) | (r << 16) | (g << 8) | b;
        }

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public int ToArgb() => _argb;

        public bool Equals(Color other) => _argb == other._argb;
        public override bool Equals(object obj) => obj is Color other && Equals(other);
        public override int GetHashCode() => _argb;
        public static bool operator ==(Color left, Color right) => left.Equals(right);
        public static bool operator !=(Color left, Color right) => !left.Equals(right);
        public override string ToString() => "#" + ((uint)_argb).ToString("X8");
    }

    public class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Set(left, top, right, bottom);
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Width() => Right - Left;
        public int Height() => Bottom - Top;

        public override string ToString() => $"Rect({Left}, {Top} - {Right}, {Bottom})";
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public RectF(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom)
        {
        }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }

        public float Width() => Right - Left;
        public float Height() => Bottom - Top;

        public override string ToString() => $"RectF({Left}, {Top}, {Right}, {Bottom})";
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; } = new Color(unchecked((int)0xFF000000));
        public bool AntiAlias { get; set; }
    }

    /// <summary>One DrawRoundRect call as the canvas received it (the paint's values copied at the time).</summary>
    public sealed class DrawnRoundRect
    {
        internal DrawnRoundRect(RectF rect, float rx, float ry, Paint paint)
        {
            Rect = new RectF(rect.Left, rect.Top, rect.Right, rect.Bottom);
            Rx = rx;
            Ry = ry;
            Color = paint.Color;
            AntiAlias = paint.AntiAlias;
        }

        public RectF Rect { get; }
        public float Rx { get; }
        public float Ry { get; }
        public Color Color { get; }
        public bool AntiAlias { get; }
    }

    /// <summary>A surface to draw on; it keeps a record of the round rects drawn on it, in order.</summary>
    public class Canvas : Java.Lang.Object
    {
        private readonly List<DrawnRoundRect> _roundRects = new List<DrawnRoundRect>();

        public IReadOnlyList<DrawnRoundRect> RoundRects => _roundRects;

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
        {
            _roundRects.Add(new DrawnRoundRect(rect, rx, ry, paint));
        }
    }
}

namespace Android.Graphics.Drawables
{
    using ColorStateList = global::Android.Content.Res.ColorStateList;

    public abstract class Drawable : Java.Lang.Object
    {
    }

    public class ShapeDrawable : Drawable
    {
        public Paint Paint { get; } = new Paint();
    }

    /// <summary>A shape filled with one colour, with rounded corners once a radius is set.</summary>
    public class PaintDrawable : ShapeDrawable
    {
        public PaintDrawable(Color color)
        {
            Paint.Color = color;
        }

        /// <summary>The radius last given to SetCornerRadius, in pixels (0: square corners).</summary>
        public float CornerRadius { get; private set; }

        public void SetCornerRadius(float radius)
        {
            CornerRadius = radius;
        }
    }

    public class LayerDrawable : Drawable
    {
        private readonly Drawable[] _layers;

        public LayerDrawable(Drawable[] layers)
        {
            _layers = (Drawable[])layers.Clone();
        }

        public int NumberOfLayers => _layers.Length;

        public Drawable GetDrawable(int index) => _layers[index];
    }

    /// <summary>
    /// A ripple over its content: the content is the first layer, the mask (when given) the
    /// second; without a mask the ripple spreads over the content's shape.
    /// </summary>
    public class RippleDrawable : LayerDrawable
    {
        public RippleDrawable(ColorStateList color, Drawable content, Drawable mask)
            : base(Layers(content, mask))
        {
            EffectColor = color;
            Content = content;
            Mask = mask;
        }

        public ColorStateList EffectColor { get; }
        public Drawable Content { get; }
        public Drawable Mask { get; }

        private static Drawable[] Layers(Drawable content, Drawable mask)
        {
            var layers = new List<Drawable>();
            if (content != null)
            {
                layers.Add(content);
            }
            if (mask != null)
            {
                layers.Add(mask);
            }
            return layers.ToArray();
        }
    }
}
