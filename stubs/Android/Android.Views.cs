// Stand-in for the Android.Views and Android.Widget members the Droid head and its renderers use
// (Mono.Android exists only on a device). There is no screen: a view keeps what it was given
// (background, elevation, size) and, once it has a size, something to draw and a request to draw,
// draws itself at once onto a new Canvas that it keeps as DrawnCanvas.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        private bool _willNotDraw;
        private bool _dirty = true;
        private bool _drawing;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Drawable Background { get; private set; }

        public float Elevation { get; set; }

        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;

        /// <summary>The canvas of this view's last draw, with what it drew; null until it has drawn.</summary>
        public Canvas DrawnCanvas { get; private set; }

        public void SetBackground(Drawable background)
        {
            Background = background;
            Invalidate();
        }

        public void SetWillNotDraw(bool willNotDraw)
        {
            _willNotDraw = willNotDraw;
        }

        public bool WillNotDraw()
        {
            return _willNotDraw;
        }

        /// <summary>Places the view in its parent, in pixels; a new size asks for a draw.</summary>
        public void Layout(int l, int t, int r, int b)
        {
            bool changed = l != Left || t != Top || r != Right || b != Bottom;
            if (r - l != Width || b - t != Height)
            {
                _dirty = true;
            }
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            OnLayout(changed, l, t, r, b);
            DrawIfNeeded();
        }

        protected virtual void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }

        public void Invalidate()
        {
            _dirty = true;
            DrawIfNeeded();
        }

        public virtual void Draw(Canvas canvas)
        {
        }

        /// <summary>The visible part of the view in its own coordinates (nothing here scrolls).</summary>
        public void GetDrawingRect(Rect outRect)
        {
            outRect.Set(0, 0, Width, Height);
        }

        private void DrawIfNeeded()
        {
            if (!_dirty || _drawing || _willNotDraw || Width <= 0 || Height <= 0)
            {
                return;
            }
            _dirty = false;
            _drawing = true;
            try
            {
                var canvas = new Canvas();
                Draw(canvas);
                DrawnCanvas = canvas;
            }
            finally
            {
                _drawing = false;
            }
        }
    }

    /// <summary>A view holding other views; like Android's, it draws nothing of its own until told it will.</summary>
    public class ViewGroup : View
    {
        private readonly System.Collections.Generic.List<View> _children = new System.Collections.Generic.List<View>();

        public ViewGroup(Context context) : base(context)
        {
            SetWillNotDraw(true);
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => _children[index];

        public void AddView(View child)
        {
            _children.Add(child);
        }
    }

    /// <summary>The activity's window; it keeps the status-bar colour set on it.</summary>
    public class Window : Java.Lang.Object
    {
        public Window(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Color StatusBarColor { get; set; }

        public void SetStatusBarColor(Color color)
        {
            StatusBarColor = color;
        }
    }
}

namespace Android.Widget
{
    public class TextView : Views.View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }
}
